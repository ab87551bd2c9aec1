/*
 * Scene-level singleton that exposes the MonoBehaviourLifestyleStorage it was bootstrapped with
 * and forwards GameObject lookups to it. When no instance exists, the getter runs
 * ServiceLocator.BootstrapInitialSingletons, which resolves this manager through the service
 * resolver and then calls Bootstrap to set its storage and the static instance. After
 * OnApplicationQuit sets shuttingDown, a missing instance raises InvalidOperationException instead
 * of bootstrapping again.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace DALVERO.Core
{
    [Serializable]
    [AddComponentMenu("")]
    public class MonoBehaviourLifestyleManager : MonoBehaviour
    {
        /// <summary>
        /// Private and only ever set to true, so once the application quits, lazy bootstrapping
        /// stays off.
        /// </summary>
        private static bool shuttingDown;

        private static MonoBehaviourLifestyleManager _instance;

        [SerializeField]
        private MonoBehaviourLifestyleStorage storage;

        public MonoBehaviourLifestyleStorage Storage { get { return this.storage; } }

        public static MonoBehaviourLifestyleManager instance
        {
            get
            {
                if(_instance == null)
                {
                    if(shuttingDown)
                    {
                        // ReferenceEquals matches only a truly null reference; an instance Unity
                        // has already destroyed compares equal to null above but not here, so
                        // during shutdown that destroyed instance is returned rather than an
                        // exception being thrown.
                        if(object.ReferenceEquals(_instance, null))
                            throw new InvalidOperationException("Attempting to create new instance of MonoBehaviourLifestyleManager while shutting down.");
                    }
                    else
                    {
                        // This call replaces _instance by way of Bootstrap; the getter then
                        // returns whatever was stored.
                        ServiceLocator.BootstrapInitialSingletons();
                    }
                }
                return _instance;
            }
        }

        void OnApplicationQuit()
        {
            shuttingDown = true;
        }

        /// <summary>
        /// Storage is assigned before the instance is published, so code reaching the instance
        /// never sees it without storage.
        /// </summary>
        public static void Bootstrap(MonoBehaviourLifestyleManager instance, MonoBehaviourLifestyleStorage storage)
        {
            instance.storage = storage;
            _instance = instance;
        }

        /// <summary>
        /// Each accessor throws InvalidOperationException if storage was never assigned, for
        /// example on a manager created without Bootstrap.
        /// </summary>
        public List<GameObject> GetAllGameObjects()
        {
            if (this.storage == null)
                throw new InvalidOperationException("You must assign a MonoBehaviourLifestyleStorage before using the MonoBehaviourLifestyleManager.");
            return this.storage.GetAllGameObjects();
        }

        public List<GameObject> GetRootGameObjects()
        {
            if (this.storage == null)
                throw new InvalidOperationException("You must assign a MonoBehaviourLifestyleStorage before using the MonoBehaviourLifestyleManager.");
            return this.storage.GetRootGameObjects();
        }

        /// <summary>
        /// allowCreate defaults to true, so missing lifestyle objects and their parents are created
        /// on demand.
        /// </summary>
        public GameObject GetGameObject(MonoBehaviourLifestyleEntry configuration, bool allowCreate = true)
        {
            if (this.storage == null)
                throw new InvalidOperationException("You must assign a MonoBehaviourLifestyleStorage before using the MonoBehaviourLifestyleManager.");
            return this.storage.GetGameObject(configuration, allowCreate);
        }
    }  
}
