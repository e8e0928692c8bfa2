/*
 * Produces resources for a level object: each time Produce runs, every configured resource value
 * is added to the level's resource counts and a Produced event is dispatched. A speed modifier is
 * kept as the product of all ResourceValueProducerSpeedBonus modifiers that affect this object. It
 * is recomputed when the state activates and whenever a matching bonus event arrives, and then
 * passed on to the base producer refresh.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using Belmera.Utils.Cache;
using Belmera.Game.Resources;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    /// <summary>
    /// Компонент положить на объект, производящий ресурсы.
    /// </summary>
    [DisallowMultipleComponent]
    public class ResourceValueProducerComponent : BaseProducerComponent<ResourceValueProducerComponentState>
    {
        /// <summary>
        /// Null when there is no current state.
        /// </summary>
        public List<ResourceValue> ResourceValues => CurrentState?.ResourceValues;

        /// <summary>
        /// Активирует текущее состояние.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            base.ActivateCurrentState();
            // Subscribes only after the base activation has run, and unsubscribes in
            // DeactivateCurrentState.
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Деактивирует текущее состояние.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            // The null-conditional call lets deactivation go ahead when no event manager instance
            // exists.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        /// <summary>
        /// Обработчик эвента бонуса.
        /// </summary>
        /// <param name="bonusEvent"></param>
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            // Bonus events for other bonus types are ignored.
            if (!(bonusEvent.Target is ResourceValueProducerSpeedBonus bonus))
                return;

            if (bonus == null || !bonus.IsLevelObjectAffected(LevelObject))
                return;

            // Recomputes the whole product from the level's current bonus list instead of applying
            // only this bonus.
            RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Пересчитывает результирующий показатель скорости производства ресурсов.
        /// </summary>
        protected override void RefreshResultSpeedBonus()
        {
            // Starts from the neutral value 1; for example, bonuses of 1.5 and 0.8 give 1.2. If
            // there is no level, the value stays 1 and the base refresh below is skipped.
            SpeedModifier = 1f;

            if (SceneSingleton<Level.Level>.Instance == null)
                return;

            foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<ResourceValueProducerSpeedBonus>())
            {
                if (bonus.IsLevelObjectAffected(LevelObject))
                    SpeedModifier *= bonus.SpeedModifier;
            }

            // Runs only after SpeedModifier holds its final product.
            base.RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Производит ресурсы.
        /// </summary>
        protected override void Produce()
        {
            // Applies the entries in list order. An empty list changes no resources, but the
            // Produced event is still dispatched.
            foreach (var resourceValue in CurrentState.ResourceValues)
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resourceValue);

            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType.Produced, this));
        }
    }
}
