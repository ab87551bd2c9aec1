using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Reflection;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DALVERO.Core
{
    [Serializable][AddComponentMenu("")]
    public class ServiceLocator : MonoBehaviour
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal static bool shuttingDown = false;

        private static ServiceLocator _instance;

        [SerializeField]
        private ServiceLocatorResolver resolver;

        public static ServiceLocator instance
        {
            get
            {
                if (_instance == null)
                {
                    if (shuttingDown)
                    {
                        if (object.ReferenceEquals(_instance, null))
                            throw new InvalidOperationException("Attempting to create new instance of ServiceLocator while shutting down.");
                    }
                    else
                    {
                        BootstrapInitialSingletons();
                    }
                }
                return _instance;
            }
        }

        public ServiceLocatorResolver Resolver { get { return this.resolver; } set { this.resolver = value; } }


        void OnApplicationQuit()
        {
            shuttingDown = true;
        }

        public static void BootstrapInitialSingletons(EntryManagerProcessor processor = null)
        {
            log4net.Config.UnityLog4NetConfigurator.Configure();
            if(processor == null)
            {
                processor = new EntryManagerProcessor();
                processor.LoadInstant();
            }
            if(!processor.IsLoaded)
            {
                throw new InvalidOperationException("The processor you are trying to bootstrap initial singletons with is not loaded.");
            }

            // Singleton Initialization
            ServiceLocatorResolver resolver = new ServiceLocatorResolver(processor);
            MonoBehaviourLifestyleStorage currentLifestyleStorage = new MonoBehaviourLifestyleStorage();
            MonoBehaviourLifestyleManager manager = (MonoBehaviourLifestyleManager)resolver.Resolve(typeof(MonoBehaviourLifestyleManager), currentLifestyleStorage);
            MonoBehaviourLifestyleManager.Bootstrap(manager, currentLifestyleStorage);
            _instance = (ServiceLocator)resolver.Resolve(typeof(ServiceLocator), null);
            _instance.resolver = resolver;
            EntryManager entryManager = _instance.Resolve<EntryManager>();
            EntryManager.Bootstrap(entryManager, processor);
        }

        public T Resolve<T>() where T : UnityEngine.Object
        {
            if (resolver == null)
                throw new InvalidOperationException("You must set the ServiceLocatorResolver if you wish to use a ServiceLocator.");
            return resolver.Resolve<T>();
        }

        public UnityEngine.Object Resolve(Type type)
        {
            if (resolver == null)
                throw new InvalidOperationException("You must set the ServiceLocatorResolver if you wish to use a ServiceLocator.");
            return resolver.Resolve(type, null);
        }
    }
}
