/*
 * Wraps one BuildSetting value for Unity serialization and exposes it in three ways: as an object
 * through GetData, as a one-item sequence, and as a single entry handed to an
 * EntryManagerProcessor together with the wrapper itself.
 */
namespace DALVERO.Core.Generated
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DALVERO.SharedCore.Attributes;
    /// <summary>
    /// An empty per-type base for the single BuildSetting wrapper.
    /// </summary>
    [System.Serializable]
            public abstract class _BuildSetting_SingleWrapperHierarchy : SingleUnityWrapper
            {
            }

    [System.Serializable]
    public class _BuildSetting_SingleWrapper : _BuildSetting_SingleWrapperHierarchy, IEnumerable, IEnumerable<BuildSetting>
    {
        [InspectorLabelDisplay(false,true)]
		public BuildSetting data;
        public override object GetData()
        {
            return data;
        }
        
        public override IEnumerator<T> GetEnumerator<T>()
        {
		foreach(var x in this)
		{
            // This filters the one-item sequence by runtime type: a null data, or one whose type
            // is not assignable to T, yields nothing, so GetEnumerator<object>() gives data only
            // when it is set.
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

        public new IEnumerator<BuildSetting> GetEnumerator()
        {
		yield return data;
        }
        
        public override void StoreInEntryManager(EntryManagerProcessor processor)
        {
		processor.Add(data, this);
        }
    }
} // namespace
