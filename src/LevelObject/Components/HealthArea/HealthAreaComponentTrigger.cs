/*
 * Trigger asset that matches health area events only when the area's modification count passes the
 * configured comparison, with the base conditions checked afterwards. Because the counter is
 * incremented before dispatch, a comparer that accepts only 3 matches only the third tick's event.
 * It reports the area component's level object.
 */
namespace Belmera.Game.LevelObject.Components.HealthArea
{
    using Belmera.Common.Triggers;
    using UnityEngine;
    using Utils;

    [CreateAssetMenu(menuName = "Belmera/Trigger/Health Area trigger", fileName = "HealthAreaTrigger")]
    public class HealthAreaComponentTrigger :
      TriggerWithLevelObject
      <HealthAreaComponentEvent, HealthAreaComponentEventType, HealthAreaComponent>
    {
        [SerializeField]
        private ValueComparer _modifyTimesCounterValue;

        public override bool EventFitsConditions(HealthAreaComponentEvent triggerEvent, TriggerHandler<HealthAreaComponentEvent, HealthAreaComponentEventType, HealthAreaComponent> triggerHandler)
        {
            return _modifyTimesCounterValue.IsValidValue(triggerEvent.Target.ModifyTimesCounter) &&
                   base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(HealthAreaComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
