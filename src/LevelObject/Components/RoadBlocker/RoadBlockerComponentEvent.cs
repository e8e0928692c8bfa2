/*
 * Waypoint event type bound to the road blocker component, state and waypoint, adding no members.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.RoadBlocker
{
    public class RoadBlockerComponentEvent : AbstractWaypointsComponentEvent<RoadBlockerComponent,
        RoadBlockerComponentState, RoadBlockerWaypoint, RoadBlockerComponentEvent>
    {
    }
}
