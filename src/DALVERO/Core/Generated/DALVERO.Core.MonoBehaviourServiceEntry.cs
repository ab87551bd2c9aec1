/*
 * Wraps MonoBehaviourServiceEntry values for serialization in two forms, an array and a single
 * field. Their abstract bases derive from _ServiceEntry_CollectionWrapperHierarchy and
 * _ServiceEntry_SingleWrapperHierarchy rather than directly from CollectionUnityWrapper or
 * SingleUnityWrapper, so these wrappers are also instances of those bases. Each wrapper returns
 * its data through GetData, enumerates it, and registers it with an EntryManagerProcessor along
 * with itself.
 */
namespace DALVERO.Core.Generated
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DALVERO.SharedCore.Attributes;
    [System.Serializable]
            public abstract class _MonoBehaviourServiceEntry_CollectionWrapperHierarchy : _ServiceEntry_CollectionWrapperHierarchy
            {
            }
    [System.Serializable]
    public class _MonoBehaviourServiceEntry_CollectionWrapper : _MonoBehaviourServiceEntry_CollectionWrapperHierarchy, IEnumerable, IEnumerable<MonoBehaviourServiceEntry>
    {
        [InspectorOneByOne]
        [InspectorLabelDisplay(true,false, ChildIndent = 0)]
        public MonoBehaviourServiceEntry[] data;
        public override object GetData()
        {
            // The array itself is returned typed as object, so callers must cast it to
            // MonoBehaviourServiceEntry[] to index it.
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		foreach(var x in this)
		{
            if (x != null && typeof(T).IsAssignableFrom(x.GetType()))
            {
                // Going through object turns the conversion into a runtime cast, which succeeds
                // because IsAssignableFrom has already matched the element's actual type to T.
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
			yield return ret.Current;
		}
        }

        public new IEnumerator<MonoBehaviourServiceEntry> GetEnumerator()
        {
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			yield return (MonoBehaviourServiceEntry)ret.Current;
		}
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		// The wrapper is passed with the array, so the processor receives both the entries and the
		// object that holds them.
		processor.AddRange<MonoBehaviourServiceEntry>(data, this);
        }
    }
    [System.Serializable]
            public abstract class _MonoBehaviourServiceEntry_SingleWrapperHierarchy : _ServiceEntry_SingleWrapperHierarchy
            {
            }

    [System.Serializable]
    public class _MonoBehaviourServiceEntry_SingleWrapper : _MonoBehaviourServiceEntry_SingleWrapperHierarchy, IEnumerable, IEnumerable<MonoBehaviourServiceEntry>
    {
        [InspectorLabelDisplay(false,true)]
		public MonoBehaviourServiceEntry data;
        public override object GetData()
        {
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		foreach(var x in this)
		{
            // Requesting a base type such as object still yields data, since the test uses the
            // runtime type; only a null data or an unrelated T yields nothing.
            if (x != null && typeof(T).IsAssignableFrom(x.GetType()))
            {
                yield return (T)(object)x;
            }
		}
        }
        
        ///<summary>Return IEnumerator</summary// >
        protected override System.Collections.IEnumerator _GetEnumerator()
        {
		yield return data;
        }

        public new IEnumerator<MonoBehaviourServiceEntry> GetEnumerator()
        {
		yield return data;
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.Add(data, this);
        }
    }
} // namespace
