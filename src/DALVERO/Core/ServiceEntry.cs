/*
 * Abstract base for entries that name a service type by its full type name and create instances of
 * it, with subclasses supplying CreateInstance. GetMainType resolves the name through
 * ReflectionUtil, and Validate logs when that fails or when the stored name lacks the namespace.
 * limitToSpecificBuild refers to a BuildSetting entry.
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
	public abstract class ServiceEntry : ManagedEntry
	{
		public string fullyQualifiedTypeName;
        [RequireType(typeof(BuildSetting))]
        public ManagedEntryRef limitToSpecificBuild;

        protected ServiceEntry()
		{
			
		}

        public virtual Type GetMainType()
        {
            return ReflectionUtil.GetType(this.fullyQualifiedTypeName);
        }

        public virtual void Validate()
        {
            Type mainType = GetMainType();
            if (mainType == null)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error("ServiceEntry " + this.internalName + " should specify a valid type.");
                }
                return;
            }
            // For type Foo in namespace Game.Services, the name must read Game.Services.Foo; types
            // without a namespace skip this check. A nested type is also flagged, because Name
            // omits its outer type.
            if (!string.IsNullOrEmpty(mainType.Namespace) && mainType.Namespace + "." + mainType.Name != this.fullyQualifiedTypeName)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error("ServiceEntry " + this.internalName + " should include the namespace in the type.");
                }
                return;
            }
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public abstract UnityEngine.Object CreateInstance();

    }
}
