/*
 * Keeps a stack of free instances per prefab. GetCachedInstanceForPrefab reuses a popped instance
 * or instantiates a new one, and FreeCachedInstance deactivates and pushes it back. Each instance
 * records its prefab, so it returns to the right stack.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>
    /// Pools instances of cachable prefabs: freed instances are deactivated and handed out again
    /// before new ones are instantiated.
    /// </summary>
    public class PrefabsCache : SceneSingleton<PrefabsCache>
    {
        /// <summary>
        /// Keyed by the prefab component; each value holds the deactivated instances ready for
        /// reuse.
        /// </summary>
        private Dictionary<CachablePrefab, Stack<CachablePrefab>> _freeInstances;

        protected override void Init()
        {
            _freeInstances = new Dictionary<CachablePrefab, Stack<CachablePrefab>>();
        }

        public void CheckPrefabForCache(CachablePrefab prefab)
        {
            if (!_freeInstances.ContainsKey(prefab))
            {
                _freeInstances.Add(prefab, new Stack<CachablePrefab>());
            }
        }

        public GameObject GetCachedInstanceForPrefab(CachablePrefab prefab, Transform parent = null)
        {
            CheckPrefabForCache(prefab);
            var freeInstances = _freeInstances[prefab];
            CachablePrefab instance = null;
            // Entries destroyed while pooled compare equal to null in Unity, so they are popped
            // and skipped. If the stack runs out, a new instance is made.
            while (instance == null && freeInstances.Count > 0)
            {
                instance = freeInstances.Pop();
            }

            if (instance == null)
            {
                instance = Instantiate(prefab.gameObject, parent).GetComponent<CachablePrefab>();
                // The instance records its prefab here; FreeCachedInstance uses it to find the
                // stack.
                instance.Prefab = prefab;
            }
            else
            {
                // Passing false keeps the reused instance's local position, rotation and scale
                // under the new parent.
                instance.transform.SetParent(parent, false);
            }

            instance.gameObject.SetActive(true);
            return instance.gameObject;
        }

        public void FreeCachedInstance(CachablePrefab instance)
        {
            instance.gameObject.SetActive(false);
            // An instance whose prefab has no stack yet gets one here.
            CheckPrefabForCache(instance.Prefab);
            _freeInstances[instance.Prefab].Push(instance);
        }
    }
}
