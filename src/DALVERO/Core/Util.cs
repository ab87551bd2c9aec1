using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    public static class Util
    {
        /// <summary>
        /// The entry a ref points at, from the EntryManager; it must be there.
        /// </summary>
        public static T As<T>(this ManagedEntryRef entryRef) where T : ManagedEntry
        {
            return EntryManager.instance.Get<T>(entryRef);
        }

        /// <summary>
        /// The entries the refs point at, in order; null for those that are not there.
        /// </summary>
        public static IEnumerable<T> As<T>(IEnumerable<ManagedEntryRef> entryRefs) where T : ManagedEntry
        {
            return EntryManager.instance.Get<T>(entryRefs);
        }

        /// <summary>
        /// Each entry's text in the current language.
        /// </summary>
        public static IEnumerable<string> GetLocalizedStrings(IEnumerable<LocalizedStringEntry> entries)
        {
            return entries.Select(entry => entry.GetLocalizedString());
        }
    }
}
