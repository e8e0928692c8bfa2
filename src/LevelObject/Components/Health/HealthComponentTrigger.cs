/*
 * Trigger asset that matches health events only when the target's current health passes the
 * configured comparison and the base trigger conditions hold. It reports the health component's
 * own level object.
 */
namespace Belmera.Game.LevelObject.Components.Health
{
    using Belmera.Common.Triggers;
    using UnityEngine;
    using Utils;

    [CreateAssetMenu(menuName = "Belmera/Trigger/Health trigger", fileName = "HealthTrigger")]
    public class HealthComponentTrigger :
      TriggerWithLevelObject<HealthComponentEvent, HealthComponentEventType, HealthComponent>
    {
        [SerializeField] private ValueComparer _healthValue;

        public override bool EventFitsConditions(HealthComponentEvent triggerEvent, TriggerHandler<HealthComponentEvent, HealthComponentEventType, HealthComponent> triggerHandler)
        {
            // Health is read when the trigger checks the event, not when the event was raised.
            return _healthValue.IsValidValue(triggerEvent.Target.CurrentHealth) &&
                   base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(HealthComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
