/*
 * Trigger asset that matches bonus activator events only when the target's active bonus count
 * passes the configured comparison and the base trigger conditions hold. It reports the level
 * object that owns the target component.
 */
namespace Belmera.Game.LevelObject.Components.BonusActivator
{
    using Belmera.Common.Triggers;
    using UnityEngine;
    using Utils;

    [CreateAssetMenu(menuName = "Belmera/Trigger/Bonus activator trigger", fileName = "BonusActivatorTrigger")]
    public class BonusActivatorComponentTrigger : TriggerWithLevelObject<BonusActivatorComponentEvent, BonusActivatorComponentEventType, BonusActivatorComponent>
    {
        [SerializeField]
        private ValueComparer _activeBonusesCountValue;

        public override bool EventFitsConditions(BonusActivatorComponentEvent triggerEvent, TriggerHandler<BonusActivatorComponentEvent, BonusActivatorComponentEventType, BonusActivatorComponent> triggerHandler)
        {
            // The count test runs first, so the base conditions are checked only when the count
            // passes.
            return _activeBonusesCountValue.IsValidValue(triggerEvent.Target.ActiveBonuses.Count) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(BonusActivatorComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
