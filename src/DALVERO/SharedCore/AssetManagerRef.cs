using System;
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A reference to an asset by the name the AssetManager knows it under. In data files a ref is written as the bare
    /// name.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(AssetManagerRefConverter))]
    public struct AssetManagerRef
    {
        [UnityEngine.SerializeField]
        string name;

        public AssetManagerRef(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// False for the empty ref, which names no asset.
        /// </summary>
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(name); }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
