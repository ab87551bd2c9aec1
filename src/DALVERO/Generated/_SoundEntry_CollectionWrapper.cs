/*
 * Wraps an array of SoundEntry from the global namespace in a serializable CollectionUnityWrapper
 * subclass. It offers the raw array, typed and untyped sequences in array order, a type-filtered
 * sequence, and bulk registration with an EntryManagerProcessor.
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
	public class _SoundEntry_CollectionWrapper : _SoundEntry_CollectionWrapperHierarchy
			,System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<global::SoundEntry>
    {
		[InspectorOneByOne]
		[InspectorLabelDisplay(true, false, ChildIndent = 0)]
		public SoundEntry[] data;
		
		public _SoundEntry_CollectionWrapper() : base()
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
				if(iter.Current != null && typeof(T).IsAssignableFrom(iter.Current.GetType())) 
				{
					yield return (T)((object)iter.Current);
				}
			}
		}
		
		protected override System.Collections.IEnumerator _GetEnumerator()
		{
			// Requires data to be non-null, since the null reference surfaces on the first
			// MoveNext rather than when the enumerator is created.
			var ret = this.data.GetEnumerator();
			while (ret.MoveNext())
			{
				yield return ret.Current;
			}
		}
		
		public	System.Collections.Generic.IEnumerator<global::SoundEntry> GetEnumerator()
		{
			var ret = this.data.GetEnumerator();
			while (ret.MoveNext())
			{
				yield return (SoundEntry)ret.Current;
			}
		}
		
		public override void StoreInEntryManager(DALVERO.Core.EntryManagerProcessor processor)
		{
			// Passes the whole array and this wrapper in one AddRange call typed as SoundEntry.
			processor.AddRange<SoundEntry>(data, this);
		}
    }
}
