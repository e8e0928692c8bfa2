/*
 * Asset-creatable trigger that reacts to work waypoint component events.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work.Waypoint
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Work waypoint trigger", fileName = "WorkWaypointTrigger")]
    public class WorkWaypointComponentTrigger : TriggerWithLevelObject<WorkWaypointComponentEvent,
        WaypointsComponentEventType, WorkWaypointComponent>
    {
        /// <summary>
        /// Gives the base trigger the level object that owns the work waypoint component raising
        /// the event.
        /// </summary>
        protected override LevelObject GetEventLevelObject(WorkWaypointComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
