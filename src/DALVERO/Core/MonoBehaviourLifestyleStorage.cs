/*
 * Creates and caches one GameObject per MonoBehaviourLifestyleEntry, keyed by a ManagedEntryRef
 * built from the entry. GetGameObject builds a missing object on demand after creating its parent
 * chain through recursion, so parents exist before children are attached to them; a cycle in that
 * chain or an entry without a name raises ArgumentException. The two list methods return new lists
 * of the cached objects, either all of them or only those at the scene root.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    [Serializable]
    public class MonoBehaviourLifestyleStorage
    {
        /// <summary>
        /// Each lookup constructs a new ManagedEntryRef, so keys are compared through
        /// EquatableComparer rather than by reference.
        /// </summary>
        private Dictionary<ManagedEntryRef, GameObject> lifestyleGameObjectLookup = new Dictionary<ManagedEntryRef, GameObject>(EquatableComparer<ManagedEntryRef>.Default);

        public List<GameObject> GetAllGameObjects()
        {
            // Returns a copy, so callers can change the list without touching the cache; it may
            // include destroyed objects.
            return new List<GameObject>(this.lifestyleGameObjectLookup.Values);
        }

        public List<GameObject> GetRootGameObjects()
        {
            // Capacity is preset to the cache size; null or destroyed objects and objects with a
            // parent are skipped.
            List<GameObject> retVal = new List<GameObject>(this.lifestyleGameObjectLookup.Count);
            foreach(GameObject current in this.lifestyleGameObjectLookup.Values)
            {
                if (current != null && current.transform.parent == null)
                    retVal.Add(current);
            }
            return retVal;
        }

        public GameObject GetGameObject(MonoBehaviourLifestyleEntry configuration, bool allowCreate)
        {
            return GetGameObject_Recurse(configuration, allowCreate, null);
        }

        private GameObject GetGameObject_Recurse(MonoBehaviourLifestyleEntry configuration, bool allowCreate, HashSet<ManagedEntryRef> avoidCycles)
        {
            if(configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            GameObject gameObject;
            // TryGetValue leaves gameObject null on a miss; a cached object that Unity has
            // destroyed also compares equal to null, so it is rebuilt and its cache slot
            // overwritten.
            this.lifestyleGameObjectLookup.TryGetValue(new ManagedEntryRef(configuration), out gameObject);
            if(gameObject == null)
            {
                // Without allowCreate, nothing is built, not even parents.
                if(!allowCreate)
                {
                    return null;
                }

                if(string.IsNullOrEmpty(configuration.gameobjectName))
                {
                    throw new ArgumentException("Managed MonoBehaviour configuration " + configuration.internalName + " has no gameobjectName.", "configuration");
                }

                GameObject parentObj = null;
                // The cycle set is created only when a parent exists, seeded with this entry, and
                // shared down the recursion. Example: A's parent is B and B's parent is A; at A
                // the set is {A}, B is added, and at B the parent A is already present, so
                // ArgumentException is thrown.
                if (configuration.gameobjectParent.IsValid)
                {
                    if (avoidCycles == null)
                        avoidCycles = new HashSet<ManagedEntryRef>(EquatableComparer<ManagedEntryRef>.Default) { new ManagedEntryRef(configuration) };

                    if(avoidCycles.Contains(configuration.gameobjectParent))
                        throw new ArgumentException("Managed MonoBehaviour " + configuration.internalName + " has a cycle in its lifetimeParent configuration.", "configuration");

                    avoidCycles.Add(configuration.gameobjectParent);

                    // If the parent reference doesn't resolve to an entry, the recursive call
                    // receives null and throws ArgumentNullException; a parent already cached is
                    // returned without walking further up.
                    parentObj = GetGameObject_Recurse(EntryManager.instance.Get<MonoBehaviourLifestyleEntry>(configuration.gameobjectParent), allowCreate, avoidCycles);
                }

                // The new object is named from the entry and placed in the active scene before
                // parenting.
                gameObject = new GameObject(configuration.gameobjectName);

                if (configuration.dontDestroyOnLoad)
                {
                    GameObject.DontDestroyOnLoad(gameObject);
                }

                if (parentObj != null)
                {
                    gameObject.transform.SetParent(parentObj.transform); 
                }

                // Stored under a fresh key equal to the one looked up, so the next call returns
                // this object.
                lifestyleGameObjectLookup[new ManagedEntryRef(configuration)] = gameObject;
            }
            return gameObject;
        }
    }
}
