/*
 * Holds a producer state's list of objects made each cycle, exposed read-only in the order they
 * are placed on waypoints.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [System.Serializable]
    public class ObjectProducerComponentState : BaseProducerComponentState
    {
        [SerializeField]
        private List<ProducedObjectDescription> _objects;

        public IEnumerable<ProducedObjectDescription> Objects => _objects;
    }
}
