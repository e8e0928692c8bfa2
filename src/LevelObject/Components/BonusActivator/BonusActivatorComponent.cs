/*
 * When its current state is activated, it adds that state's bonuses to the level, records them and
 * reports BonusesActivated. On deactivation it removes exactly the recorded bonuses, clears the
 * record and reports BonusesDeactivated.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Utils.Singleton;

namespace Belmera.Game.LevelObject.Components.BonusActivator
{
    /// <summary>
    /// While a state is active, its bonuses are active on the level.
    /// </summary>
    public class BonusActivatorComponent : BaseComponent<BonusActivatorComponentState, BonusActivatorComponentStateType>
    {
        /// <summary>
        /// Removal uses this record, not CurrentState.Bonuses; a bonus listed twice is added twice
        /// and removed twice.
        /// </summary>
        private readonly List<Bonus> _activeBonuses = new List<Bonus>();

        public IReadOnlyList<Bonus> ActiveBonuses => _activeBonuses;

        protected override void ActivateCurrentState()
        {
            foreach (var bonus in CurrentState.Bonuses)
            {
                SceneSingleton<Level.Level>.Instance.AddBonus(bonus);
                _activeBonuses.Add(bonus);
            }

            SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusActivatorComponentEvent(BonusActivatorComponentEventType.BonusesActivated, this));
        }

        /// <summary>
        /// Nothing remains to do once activation completes.
        /// </summary>
        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            foreach (var bonus in _activeBonuses)
            {
                // The ?. lets deactivation continue when no level is left, and the record is still
                // cleared.
                SceneSingleton<Level.Level>.Instance?.RemoveBonus(bonus);
            }

            _activeBonuses.Clear();
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new BonusActivatorComponentEvent(BonusActivatorComponentEventType.BonusesDeactivated, this));
        }
    }
}
