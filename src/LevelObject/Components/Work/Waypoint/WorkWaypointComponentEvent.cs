/*
 * Event type binding the generic waypoints event to work waypoint components.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.Work.Waypoint
{
    public class WorkWaypointComponentEvent : AbstractWaypointsComponentEvent<WorkWaypointComponent,
        WorkWaypointComponentState, WorkWaypoint, WorkWaypointComponentEvent>
    {
    }
}
