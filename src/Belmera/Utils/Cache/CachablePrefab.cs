using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>
    /// Marks a prefab whose instances are pooled by PrefabsCache; an instance remembers its prefab.
    /// </summary>
    public class CachablePrefab : MonoBehaviour
    {
        public CachablePrefab Prefab { get; set; }
    }
}
