/*
 * Produces a MonoBehaviour service by adding a component of the configured type to the GameObject
 * of a lifestyle entry. CreateInstance takes the lifestyle from a runtime override if one was set,
 * otherwise from the serialized reference, then asks a MonoBehaviourLifestyleStorage for that
 * GameObject, creating it if needed. When no storage is passed, it falls back to the manager's
 * storage. Resolution failures throw ResolutionException, while Validate only logs.
 */
using System;
using System.Reflection;
using UnityEngine;
using DALVERO.SharedCore.Attributes;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    [Serializable]
    [AddComponentMenu("")]
    [GenerateUnityWrapper(false)]
    public class MonoBehaviourServiceEntry : ServiceEntry
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [RequireType(typeof(MonoBehaviourLifestyleEntry))]
        public ManagedEntryRef lifestyle;

        /// <summary>
        /// Held only in memory and takes precedence over lifestyle; passing null to
        /// OverrideLifestyle returns to the serialized reference.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        private MonoBehaviourLifestyleEntry lifestyleOverride;

        public void OverrideLifestyle(MonoBehaviourLifestyleEntry lifestyleOverride)
        {
            this.lifestyleOverride = lifestyleOverride;
        }
        

        public override UnityEngine.Object CreateInstance()
        {
            return CreateInstance(null);
        }

        /// <summary>
        /// A null storage means MonoBehaviourLifestyleManager.instance.Storage is used, which can
        /// trigger bootstrapping of the singletons.
        /// </summary>
        public UnityEngine.Object CreateInstance(MonoBehaviourLifestyleStorage lifestyleStorage)
        {
            MonoBehaviourLifestyleEntry lifestyleEntry = this.lifestyleOverride;
            if (lifestyleEntry == null)
            {
                if (!this.lifestyle.IsValid)
                {
                    throw new ResolutionException("Unable to resolve " + this.fullyQualifiedTypeName + " because the MonoBehaviourLifestyleEntry " + this.internalName + " has no lifestyle.");
                }

                // Get yields null when the reference doesn't point at a
                // MonoBehaviourLifestyleEntry, which leads to the second exception.
                lifestyleEntry = EntryManager.instance.Get<MonoBehaviourLifestyleEntry>(this.lifestyle);

                if (lifestyleEntry == null)
                {
                    throw new ResolutionException("Unable to resolve " + this.fullyQualifiedTypeName + " because the MonoBehaviourLifestyleEntry " + this.internalName + " has an invalid lifestyle.");
                }
            }
            return CreateInstance(lifestyleEntry, lifestyleStorage);
        }

        private UnityEngine.Object CreateInstance(MonoBehaviourLifestyleEntry lifestyleEntry, MonoBehaviourLifestyleStorage lifestyleStorage)
		{
			Type mainType = this.GetMainType();

			if (mainType == null)
			{
                throw new ResolutionException("Unable to resolve " + this.fullyQualifiedTypeName + " because the MonoBehaviourLifestyleEntry " + this.internalName + " has an invalid fullyQualifiedTypeName.");
			}
            if (lifestyleStorage == null)
                lifestyleStorage = MonoBehaviourLifestyleManager.instance.Storage;
            // With allowCreate true this returns an object or throws, so AddComponent receives a
            // GameObject.
            GameObject obj = lifestyleStorage.GetGameObject(lifestyleEntry, true);
			// Each call adds another component, so repeated calls stack components on the same
			// shared GameObject.
			return obj.AddComponent(mainType);
		}

        /// <summary>
        /// Runs the base type checks first, then requires a MonoBehaviour subclass, then a
        /// resolvable lifestyle, stopping at the first failure here; a base namespace error doesn't
        /// stop these checks. IsSubclassOf excludes MonoBehaviour itself.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            Type mainType = GetMainType();
            if (mainType == null)
            {
                return;
            }
            if (!mainType.IsSubclassOf(typeof(MonoBehaviour)))
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error("MonoBehaviourServiceEntry " + this.internalName + " should inherit from MonoBehaviour.");
                }
                return;
            }

            if (!lifestyle.IsValid || EntryManager.instance.Get<MonoBehaviourLifestyleEntry>(lifestyle) == null)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error("MonoBehaviourServiceEntry " + this.internalName + " should have a lifestyle.");
                }
                return;
            }
        }

        /// <summary>
        /// Runs Validate on the entry being saved; problems found are reported through the log.
        /// </summary>
        public static void OnSaveEntry(MonoBehaviourServiceEntry entry)
        {
            entry.Validate();
        }
    }
}
