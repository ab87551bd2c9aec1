/*
 * Configures the named GameObject that managed MonoBehaviour services are attached to, with an
 * optional parent entry and a DontDestroyOnLoad flag; MonoBehaviourLifestyleStorage reads these
 * fields to build the GameObject hierarchy. Validate only logs errors, for a missing name or a
 * parent chain that loops, and neither throws nor changes the entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;

namespace DALVERO.Core
{

    [Serializable]
    [AddComponentMenu("")]
    [GenerateUnityWrapper(false)]
    public class MonoBehaviourLifestyleEntry : ManagedEntry
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Builds the default entry whose GameObject is called Singletons; internalName is set to
        /// the same string, and gameobjectParent is left unset, so this lifestyle has no parent.
        /// </summary>
        public static MonoBehaviourLifestyleEntry CreateBuiltin()
        {
            MonoBehaviourLifestyleEntry retVal = new MonoBehaviourLifestyleEntry();
            retVal.gameobjectName = "Singletons";
            retVal.internalName = retVal.gameobjectName;
            return retVal;
        }

        public string gameobjectName;
        [RequireType(typeof(MonoBehaviourLifestyleEntry))]
        public ManagedEntryRef gameobjectParent;
        /// <summary>
        /// Defaults to true, so created objects survive scene loads unless this is cleared.
        /// </summary>
        [InspectorName("Don't Destroy on Load")]
        public bool dontDestroyOnLoad = true;

        public void Validate()
        {
            if(string.IsNullOrEmpty(gameobjectName))
            {
                if(logger.IsErrorEnabled)
                {
                    logger.Error("MonoBehaviorLifestyleEntry " + this.internalName + " has no gameobjectName.");
                }
                return;
            }
            // Walks the parent chain with this entry already in the seen-set; the walk ends when a
            // parent can't be resolved. Example: A's parent is B and B's parent is A; the set
            // starts {A}, B is added and visited, then B's parent A is found in the set and the
            // loop error is logged.
            MonoBehaviourLifestyleEntry entry = this;
            HashSet<ManagedEntryRef> cycleDetectionLookup = new HashSet<ManagedEntryRef>(EquatableComparer<ManagedEntryRef>.Default) { new ManagedEntryRef(this) };
            while (EntryManager.instance.Get<MonoBehaviourLifestyleEntry>(entry.gameobjectParent) != null)
            {
                if (cycleDetectionLookup.Contains(entry.gameobjectParent))
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.Error("MonoBehaviorLifestyleEntry " + this.internalName + " has a loop in its gameobjectParent hierarchy.");
                    }
                    return;
                }
                cycleDetectionLookup.Add(entry.gameobjectParent);
                entry = EntryManager.instance.Get<MonoBehaviourLifestyleEntry>(entry.gameobjectParent);
            }
        }
    }
}
