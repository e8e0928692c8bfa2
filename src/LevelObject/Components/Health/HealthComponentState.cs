/*
 * Holds per-state health settings: the maximum that HealthComponent refills to on activation, and
 * the damage each qualifying click subtracts.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Health
{
    [Serializable]
    public class HealthComponentState : BaseComponentState<HealthComponentStateType>
    {
        [SerializeField]
        private float _maximumHealth;

        [SerializeField]
        private float _clickDamage;

        public float MaximumHealth => _maximumHealth;

        public float ClickDamage => _clickDamage;
    }
}
