/*
 * Wraps one SoundEntry in a serializable SingleUnityWrapper subclass. It exposes the value as raw
 * data, a one-item sequence and a type-filtered sequence, and passes it to an
 * EntryManagerProcessor with a single Add.
 */
using UnityEngine;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using System.Collections;
using System.Collections.Generic;
namespace DALVERO.Generated
{
    /// <summary>
	/// WRAPPER
	/// </summary>
    [System.SerializableAttribute()]
	public class _SoundEntry_SingleWrapper : _SoundEntry_SingleWrapperHierarchy
			,System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<global::SoundEntry>
    {
		[InspectorLabelDisplay(false, true)]
		public SoundEntry data;
		
		public _SoundEntry_SingleWrapper() : base()
		{
		}
		
		public override object GetData()
		{
			return this.data;
		} 
		
		public override System.Collections.Generic.IEnumerator<T> GetEnumerator<T>() 
		{ 
			var iter = this.GetEnumerator();
			while (iter.MoveNext())
			{
				// A null data field or a type not assignable to T makes this sequence empty, while
				// the typed enumerator still yields the null.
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
		
		public	System.Collections.Generic.IEnumerator<global::SoundEntry> GetEnumerator()
		{
			yield return this.data;
		}
		
		public override void StoreInEntryManager(DALVERO.Core.EntryManagerProcessor processor)
		{
			// Hands over data together with this wrapper, whether or not data is null.
			processor.Add(data, this);
		}
    }
}
