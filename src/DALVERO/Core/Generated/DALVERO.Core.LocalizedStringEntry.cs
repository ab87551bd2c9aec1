/*
 * Provides two serializable wrappers for LocalizedStringEntry values: one holds an array and the
 * other a single entry. Each returns its field through GetData, enumerates it untyped, typed, or
 * filtered to a requested type, and registers it with an EntryManagerProcessor, passing itself
 * alongside the data. The array goes through AddRange and the single entry through Add.
 */
namespace DALVERO.Core.Generated
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DALVERO.SharedCore.Attributes;
    [System.Serializable]
            public abstract class _LocalizedStringEntry_CollectionWrapperHierarchy : CollectionUnityWrapper
            {
            }
    [System.Serializable]
    public class _LocalizedStringEntry_CollectionWrapper : _LocalizedStringEntry_CollectionWrapperHierarchy, IEnumerable, IEnumerable<LocalizedStringEntry>
    {
        [InspectorLabelDisplay(true,false, ChildIndent = 0)]
        [InspectorOneByOne]
        public LocalizedStringEntry[] data;
        public override object GetData()
        {
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		// foreach binds to the public typed GetEnumerator below, so this walks data in array
		// order. The double cast through object makes the conversion a runtime cast, which cannot
		// fail because IsAssignableFrom has already checked the element's actual type.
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
		// This assumes data is assigned: a null array throws NullReferenceException, but only on
		// the first MoveNext, since an iterator body runs lazily.
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			yield return ret.Current;
		}
        }

        public new IEnumerator<LocalizedStringEntry> GetEnumerator()
        {
		System.Collections.IEnumerator ret = data.GetEnumerator();
		while(ret.MoveNext())
		{
			// The array's non-generic enumerator returns object, so each element is cast back;
			// null elements pass through unchanged.
			yield return (LocalizedStringEntry)ret.Current;
		}
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.AddRange<LocalizedStringEntry>(data, this);
        }
    }
    [System.Serializable]
            public abstract class _LocalizedStringEntry_SingleWrapperHierarchy : SingleUnityWrapper
            {
            }

    [System.Serializable]
    public class _LocalizedStringEntry_SingleWrapper : _LocalizedStringEntry_SingleWrapperHierarchy, IEnumerable, IEnumerable<LocalizedStringEntry>
    {
        [InspectorLabelDisplay(false,true)]
		public LocalizedStringEntry data;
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
		yield return data;
        }

        public new IEnumerator<LocalizedStringEntry> GetEnumerator()
        {
		yield return data;
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.Add(data, this);
        }
    }
} // namespace
