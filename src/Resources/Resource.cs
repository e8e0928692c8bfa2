using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [CreateAssetMenu(menuName = "Belmera/Resource/New Resource", fileName = "Resource")]
    public class Resource : ScriptableObject
    {
        /// <summary>
        /// Resources this one may stand for, for example a worker that can do a builder's work.
        /// </summary>
        [SerializeField]
        private List<Resource> _canActAs;

        public bool CanActAs(Resource resource)
        {
            return resource == this || _canActAs.Contains(resource);
        }
    }
}
