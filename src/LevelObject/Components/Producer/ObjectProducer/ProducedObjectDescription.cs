/*
 * Pairs a prefab with the state name applied to its LevelObject after spawning;
 * ObjectProducerComponent uses the prefab's CachablePrefab component to get an instance from the
 * prefab cache.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [Serializable]
    public class ProducedObjectDescription
    {
        [SerializeField]
        private GameObject _producedObject;

        [SerializeField]
        [StatesListSelector("_producedObject")]
        private string _levelObjectStateName;

        public GameObject ProducedObject => _producedObject;

        public string LevelObjectStateName => _levelObjectStateName;
    }
}
