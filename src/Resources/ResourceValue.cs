/*
 * Pairs a resource with an amount, used for level start counts and limits.
 */
using System;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [Serializable]
    public class ResourceValue
    {
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private float _count;

        public Resource Resource => _resource;
        public float Count => _count;
    }
}
