using System;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A piece of project data with an id, kept in the EntryManager and referred to by ManagedEntryRef. Entries are
    /// plain serializable objects; the generated UnityWrappers hold them in assets.
    /// </summary>
    [Serializable]
    public class ManagedEntry
    {
        /// <summary>
        /// The key of this entry in the EntryManager; 0 means none, and such an entry is not stored.
        /// </summary>
        public int id;

        public string internalName;

        [NonSerialized]
        bool isInitialized;

        /// <summary>
        /// The processor calls this on every lookup that returns the entry; only the first call initializes it.
        /// </summary>
        public void RunInitialization(IManagedEntryService service)
        {
            if (isInitialized)
                return;
            isInitialized = true;
            Initialize(service);
        }

        /// <summary>
        /// Prepares the entry on its first lookup, with the service that holds it.
        /// </summary>
        protected virtual void Initialize(IManagedEntryService service)
        {
        }

        public override string ToString()
        {
            return internalName + " (" + id + ")";
        }
    }
}
