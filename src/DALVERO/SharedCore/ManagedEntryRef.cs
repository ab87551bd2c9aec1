using System;
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A reference to a ManagedEntry by its id. Two refs are equal when their ids are; the name only helps logs. In
    /// data files a ref is written as the bare id.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(ManagedEntryRefConverter))]
    public struct ManagedEntryRef : IEquatable<ManagedEntryRef>
    {
        [UnityEngine.SerializeField]
        int id;

        [UnityEngine.SerializeField]
        string name;

        public ManagedEntryRef(ManagedEntry entry)
        {
            id = entry.id;
            name = entry.internalName;
        }

        public ManagedEntryRef(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// False for the empty ref, id 0, which points at nothing.
        /// </summary>
        public bool IsValid
        {
            get { return id != 0; }
        }

        public bool Equals(ManagedEntryRef other)
        {
            return id == other.id;
        }

        public override bool Equals(object obj)
        {
            return obj is ManagedEntryRef && Equals((ManagedEntryRef)obj);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static bool operator ==(ManagedEntryRef a, ManagedEntryRef b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(ManagedEntryRef a, ManagedEntryRef b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(name) ? "#" + id : name + " #" + id;
        }
    }
}
