/*
 * Wraps an array of SceneToBuildEntry values for Unity serialization. It exposes the array through
 * GetData, through enumerators that walk it in order, and through StoreInEntryManager, which
 * passes the whole array and the wrapper to the processor's AddRange.
 */
namespace DALVERO.Core.Generated
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DALVERO.SharedCore.Attributes;
    [System.Serializable]
            public abstract class _SceneToBuildEntry_CollectionWrapperHierarchy : CollectionUnityWrapper
            {
            }
    [System.Serializable]
    public class _SceneToBuildEntry_CollectionWrapper : _SceneToBuildEntry_CollectionWrapperHierarchy, IEnumerable, IEnumerable<SceneToBuildEntry>
    {
        [InspectorLabelDisplay(true,false, ChildIndent = 0)]
        [InspectorOneByOne]
        public SceneToBuildEntry[] data;
        public override object GetData()
        {
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		foreach(var x in this)
		{
            if (x != null && typeof(T).IsAssignableFrom(x.GetType()))
            {
                yield return (T)(object)x;
            }
		}
        }
        
        ///<summary>Return IEnumerator</summary// >
        protected override System.Collections.IEnumerator _GetEnumerator()
        {
		// data must be non-null: enumerating an unassigned array throws NullReferenceException on
		// the first MoveNext, not when the enumerator is created.
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			yield return ret.Current;
		}
        }

        public new IEnumerator<SceneToBuildEntry> GetEnumerator()
        {
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			// The cast is needed because the array's non-generic enumerator yields object.
			yield return (SceneToBuildEntry)ret.Current;
		}
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.AddRange<SceneToBuildEntry>(data, this);
        }
    }
} // namespace
