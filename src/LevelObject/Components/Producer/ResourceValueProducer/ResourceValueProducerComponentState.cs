/*
 * Serialized per-state data for the resource producer; the property hands out the list itself, so
 * edits to it change the state.
 */
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [System.Serializable]
    public class ResourceValueProducerComponentState : BaseProducerComponentState
    {
        [SerializeField]
        private List<ResourceValue> _resourceValues;
        
        public List<ResourceValue> ResourceValues => _resourceValues;
    }
}
