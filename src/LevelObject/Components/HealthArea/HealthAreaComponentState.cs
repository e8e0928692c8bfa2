/*
 * Adds to area state the value applied to each affected health component per tick and the seconds
 * between ticks.
 */
using System;
using Belmera.Game.LevelObject.Components.Common.Areas;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.HealthArea
{
    [Serializable]
    public class HealthAreaComponentState : AbstractAreaComponentState
    {
        [SerializeField]
        private float _healthModifier;
        [SerializeField]
        private float _timeInterval;

        public float HealthModifier => _healthModifier;

        public float TimeInterval => _timeInterval;
    }
}
