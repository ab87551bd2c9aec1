/*
 * Holds ListInitializerData for Unity serialization in two shapes: an array wrapper based on
 * CollectionUnityWrapper and a single-field wrapper based on SingleUnityWrapper. Both expose
 * GetData, an untyped and a typed enumerator over the data, and a generic enumerator that keeps
 * only non-null items of a requested type. Both also have StoreInEntryManager, which forwards to
 * the processor's AddRange for the array and Add for the single value.
 */
namespace DALVERO.Core.UI.Generated
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DALVERO.SharedCore.Attributes;
    [System.Serializable]
            public abstract class _ListInitializerData_CollectionWrapperHierarchy : CollectionUnityWrapper
            {
            }
    [System.Serializable]
    public class _ListInitializerData_CollectionWrapper : _ListInitializerData_CollectionWrapperHierarchy, IEnumerable, IEnumerable<ListInitializerData>
    {
        [InspectorOneByOne]
        [InspectorLabelDisplay(true,false, ChildIndent = 0)]
        public ListInitializerData[] data;
        public override object GetData()
        {
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		foreach(var x in this)
		{
            // An element is skipped when it is null or when its runtime type does not derive from
            // or implement T, so asking for ListInitializerData itself drops only the nulls.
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
			yield return ret.Current;
		}
        }

        public new IEnumerator<ListInitializerData> GetEnumerator()
        {
		System.Collections.IEnumerator ret = data.GetEnumerator();
		// Each enumeration walks data as it stands at the first MoveNext, since the iterator body
		// runs lazily; reassigning data after that does not change an enumeration already under
		// way.
		while(ret.MoveNext())
		{
			yield return (ListInitializerData)ret.Current;
		}
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.AddRange<ListInitializerData>(data, this);
        }
    }
    [System.Serializable]
            public abstract class _ListInitializerData_SingleWrapperHierarchy : SingleUnityWrapper
            {
            }

    [System.Serializable]
    public class _ListInitializerData_SingleWrapper : _ListInitializerData_SingleWrapperHierarchy, IEnumerable, IEnumerable<ListInitializerData>
    {
        [InspectorLabelDisplay(false,true)]
		public ListInitializerData data;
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
		// Each enumeration produces one item whatever data holds, so a null data still produces
		// one null item.
		yield return data;
        }

        public new IEnumerator<ListInitializerData> GetEnumerator()
        {
		yield return data;
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.Add(data, this);
        }
    }
} // namespace
