using System.Collections.Generic;
using System.Linq;
using DALVERO.SharedCore;
using UnityEngine;

namespace DALVERO.Core
{
    public static class Util
    {
        /// <summary>
        /// The screen's dots per inch.
        /// </summary>
        public static float dpi
        {
            get { return Screen.dpi; }
        }

        /// <summary>
        /// The object's component of that type, added when it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.GetOrAddComponent<T>();
        }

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
