/*
 * Wraps a single UIGenerationSettings in a serializable SingleUnityWrapper subclass. It returns
 * the value as raw data, as a one-item sequence and through a type-filtered enumerator, and
 * registers it with an EntryManagerProcessor via Add.
 */
using UnityEngine;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using System.Collections;
using System.Collections.Generic;
namespace DALVERO.Core.UI.Generated
{
    /// <summary>
	/// WRAPPER
	/// </summary>
    [System.SerializableAttribute()]
	public class _UIGenerationSettings_SingleWrapper : _UIGenerationSettings_SingleWrapperHierarchy
			,System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<global::DALVERO.Core.UI.UIGenerationSettings>
    {
		[InspectorLabelDisplay(false, true)]
		public UIGenerationSettings data;
		
		public _UIGenerationSettings_SingleWrapper() : base()
		{
		}
		
		public override object GetData()
		{
			return this.data;
		} 
		
		public override System.Collections.Generic.IEnumerator<T> GetEnumerator<T>() 
		{ 
			// Walks the typed one-item enumerator and yields the value only if it is non-null and
			// assignable to T. For example, T = object yields it, and a null field yields nothing.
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
		
		public	System.Collections.Generic.IEnumerator<DALVERO.Core.UI.UIGenerationSettings> GetEnumerator()
		{
			// Yields exactly one item, null included.
			yield return this.data;
		}
		
		public override void StoreInEntryManager(EntryManagerProcessor processor)
		{
			processor.Add(data, this);
		}
    }
}
