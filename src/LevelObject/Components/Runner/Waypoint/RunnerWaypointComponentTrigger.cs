/*
 * Trigger, creatable as an asset, for runner waypoint events. It uses the shared waypoint event
 * subtype enum and resolves each event to the level object that owns the runner waypoint
 * component.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner.Waypoint
{
    [CreateAssetMenu(
        menuName = "Belmera/Trigger/Runner waypoint trigger",
        fileName = "RunnerWaypointTrigger"
    )]
    public class RunnerWaypointComponentTrigger :
        TriggerWithLevelObject<RunnerWaypointComponentEvent, WaypointsComponentEventType, RunnerWaypointComponent>
    {
        protected override LevelObject GetEventLevelObject(RunnerWaypointComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
