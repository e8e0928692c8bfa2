/*
 * Trigger asset for runner events that adds waypoint tag filters on top of the base trigger
 * conditions.
 */
using Belmera.Common.Triggers;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Runner trigger", fileName = "RunnerTrigger")]
    public class RunnerComponentTrigger : TriggerWithLevelObject<RunnerComponentEvent, RunnerComponentEventType, RunnerComponent>
    {
        [SerializeField]
        private TagCollection _targetTagWaypoint;
        [SerializeField]
        private TagCollection _reachedWaypointTags;

        public override bool EventFitsConditions(RunnerComponentEvent triggerEvent, TriggerHandler<RunnerComponentEvent, RunnerComponentEventType, RunnerComponent> triggerHandler)
        {
            // WaypointReached events match on the reached point's tags alone; the base conditions
            // are not checked for them.
            if (triggerEvent.EventSubtype == RunnerComponentEventType.WaypointReached)
                return triggerEvent.Target.LastReachedWaypoint.Tags.HasIntersection(_reachedWaypointTags);
            
            // With no target tags configured, only the base conditions apply.
            if (_targetTagWaypoint.Count == 0)
                return base.EventFitsConditions(triggerEvent, triggerHandler);

            // A TargetWaypointNotFound event with no target passes without the base check.
            if (triggerEvent.Target.TargetWaypoint == null && triggerEvent.EventSubtype == RunnerComponentEventType.TargetWaypointNotFound)
                return true;
            
            if (triggerEvent.Target.TargetWaypoint == null)
                return false;

            // The target's tags must overlap the configured tags and the base conditions must also
            // hold.
            return triggerEvent.Target.TargetWaypoint.Tags.HasIntersection(_targetTagWaypoint) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(RunnerComponentEvent triggerEvent)
        {
            // The level object is taken from the runner component carried in the event.
            return triggerEvent.Target.LevelObject;
        }
    }
}
