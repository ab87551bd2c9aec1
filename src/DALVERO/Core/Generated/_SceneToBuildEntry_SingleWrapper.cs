/*
 * Wraps one SceneToBuildEntry in a serializable SingleUnityWrapper subclass so it can be returned
 * as raw data, enumerated as a one-item sequence, filtered by type, or passed to an
 * EntryManagerProcessor. The typed enumerator is the single source of items, and the generic type
 * filter walks it.
 */
using UnityEngine;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using System.Collections;
using System.Collections.Generic;
namespace DALVERO.Core.Generated
{
	[System.SerializableAttribute()]
	public abstract class _SceneToBuildEntry_SingleWrapperHierarchy : SingleUnityWrapper
	{
	}

    /// <summary>
	/// WRAPPER
	/// </summary>
    [System.SerializableAttribute()]
	public class _SceneToBuildEntry_SingleWrapper : _SceneToBuildEntry_SingleWrapperHierarchy
			,System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<global::DALVERO.Core.SceneToBuildEntry>
    {
		[InspectorLabelDisplay(false, true)]
		public SceneToBuildEntry data;
		
		public _SceneToBuildEntry_SingleWrapper() : base()
		{
		}
		
		public override object GetData()
		{
			return this.data;
		} 
		
		/// <summary>
		/// Yields the entry only when it is non-null and its runtime type is assignable to T, so a
		/// null data field gives an empty sequence here.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<T> GetEnumerator<T>() 
		{ 
			var iter = this.GetEnumerator();
			while (iter.MoveNext())
			{
				if(iter.Current != null && typeof(T).IsAssignableFrom(iter.Current.GetType())) 
				{
					yield return (T)((object)iter.Current);
				}
			}
		}
		
		protected override System.Collections.IEnumerator _GetEnumerator()
		{
			yield return this.data;
		}
		
		public	System.Collections.Generic.IEnumerator<DALVERO.Core.SceneToBuildEntry> GetEnumerator()
		{
			yield return this.data;
		}
		
		public override void StoreInEntryManager(EntryManagerProcessor processor)
		{
			processor.Add(data, this);
		}
    }
}
