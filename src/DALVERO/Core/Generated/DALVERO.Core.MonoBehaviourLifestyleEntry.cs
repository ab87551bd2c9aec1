/*
 * Defines serializable wrappers that hold MonoBehaviourLifestyleEntry values, either as an array
 * or as a single field, each with its own empty abstract base deriving from CollectionUnityWrapper
 * or SingleUnityWrapper. Callers reach the data through GetData, through typed and type-filtered
 * enumerators, and through StoreInEntryManager, which hands the data plus the wrapper to the
 * processor.
 */
namespace DALVERO.Core.Generated
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DALVERO.SharedCore.Attributes;
    [System.Serializable]
            public abstract class _MonoBehaviourLifestyleEntry_CollectionWrapperHierarchy : CollectionUnityWrapper
            {
            }
    [System.Serializable]
    public class _MonoBehaviourLifestyleEntry_CollectionWrapper : _MonoBehaviourLifestyleEntry_CollectionWrapperHierarchy, IEnumerable, IEnumerable<MonoBehaviourLifestyleEntry>
    {
        [InspectorOneByOne]
        [InspectorLabelDisplay(true,false, ChildIndent = 0)]
        public MonoBehaviourLifestyleEntry[] data;
        public override object GetData()
        {
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		foreach(var x in this)
		{
            // Example: if data holds three entries and the middle one is null,
            // GetEnumerator<MonoBehaviourLifestyleEntry>() yields the first and third. The null
            // fails the first test before GetType would be called on it.
            if (x != null && typeof(T).IsAssignableFrom(x.GetType()))
            {
                yield return (T)(object)x;
            }
		}
        }
        
        ///<summary>Return IEnumerator</summary// >
        protected override System.Collections.IEnumerator _GetEnumerator()
        {
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			// Each element is yielded as object, nulls included; unlike GetEnumerator<T>, nothing
			// is filtered here.
			yield return ret.Current;
		}
        }

        public new IEnumerator<MonoBehaviourLifestyleEntry> GetEnumerator()
        {
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			yield return (MonoBehaviourLifestyleEntry)ret.Current;
		}
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.AddRange<MonoBehaviourLifestyleEntry>(data, this);
        }
    }
    [System.Serializable]
            public abstract class _MonoBehaviourLifestyleEntry_SingleWrapperHierarchy : SingleUnityWrapper
            {
            }

    [System.Serializable]
    public class _MonoBehaviourLifestyleEntry_SingleWrapper : _MonoBehaviourLifestyleEntry_SingleWrapperHierarchy, IEnumerable, IEnumerable<MonoBehaviourLifestyleEntry>
    {
        [InspectorLabelDisplay(false,true)]
		public MonoBehaviourLifestyleEntry data;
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
		// This always yields exactly one item, even when data is null, so the single wrapper never
		// looks empty to callers of this enumerator.
		yield return data;
        }

        public new IEnumerator<MonoBehaviourLifestyleEntry> GetEnumerator()
        {
		yield return data;
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		// Add receives the entry itself, not a one-element array, even when data is null.
		processor.Add(data, this);
        }
    }
} // namespace
