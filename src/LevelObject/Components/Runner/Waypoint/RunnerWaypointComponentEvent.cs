/*
 * Waypoint event type bound to the runner waypoint component, state and waypoint, adding no
 * members.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.Runner.Waypoint
{
    public class RunnerWaypointComponentEvent : AbstractWaypointsComponentEvent<RunnerWaypointComponent,
        RunnerWaypointComponentState, RunnerWaypoint, RunnerWaypointComponentEvent>
    {
    }
}
