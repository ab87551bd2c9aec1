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

        /// <summary>
        /// Refs to the same name are equal; the empty ref equals any other empty one.
        /// </summary>
        public static bool operator ==(AssetManagerRef a, AssetManagerRef b)
        {
            return string.IsNullOrEmpty(a.name) ? string.IsNullOrEmpty(b.name) : a.name == b.name;
        }

        public static bool operator !=(AssetManagerRef a, AssetManagerRef b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is AssetManagerRef && this == (AssetManagerRef)obj;
        }

        public override int GetHashCode()
        {
            return string.IsNullOrEmpty(name) ? 0 : name.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
