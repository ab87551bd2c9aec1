/*
 * Wraps an array of UIGenerationSettings in a serializable CollectionUnityWrapper subclass. It
 * exposes the array as raw data, as typed and untyped sequences in array order, and as a
 * type-filtered sequence. It also hands the array as a range to an EntryManagerProcessor.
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
	public class _UIGenerationSettings_CollectionWrapper : _UIGenerationSettings_CollectionWrapperHierarchy
			,System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<global::DALVERO.Core.UI.UIGenerationSettings>
    {
		[InspectorOneByOne]
		[InspectorLabelDisplay(true, false, ChildIndent = 0)]
		public UIGenerationSettings[] data;
		
		public _UIGenerationSettings_CollectionWrapper() : base()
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
				// Null elements and elements whose type is not assignable to T are skipped.
				if(iter.Current != null && typeof(T).IsAssignableFrom(iter.Current.GetType())) 
				{
					yield return (T)((object)iter.Current);
				}
			}
		}
		
		protected override System.Collections.IEnumerator _GetEnumerator()
		{
			// The data array must be assigned before enumeration, because the iterator body runs
			// lazily and a null array throws on the first MoveNext.
			var ret = this.data.GetEnumerator();
			while (ret.MoveNext())
			{
				yield return ret.Current;
			}
		}
		
		public	System.Collections.Generic.IEnumerator<DALVERO.Core.UI.UIGenerationSettings> GetEnumerator()
		{
			var ret = this.data.GetEnumerator();
			while (ret.MoveNext())
			{
				// The cast is needed because the array's non-generic enumerator returns object.
				yield return (UIGenerationSettings)ret.Current;
			}
		}
		
		public override void StoreInEntryManager(EntryManagerProcessor processor)
		{
			processor.AddRange<UIGenerationSettings>(data, this);
		}
    }
}
