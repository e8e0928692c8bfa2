/*
 * A bonus activator state whose listed bonuses are active on the level while it is the component's
 * current state.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.BonusActivator
{
    [Serializable]
    public class BonusActivatorComponentState : BaseComponentState<BonusActivatorComponentStateType>
    {
        [SerializeField]
        private List<Bonus> _bonuses;

        public IEnumerable<Bonus> Bonuses => _bonuses;
    }
}
