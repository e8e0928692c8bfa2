/*
 * Event carrying a waypoint and whether it was added to or removed from the road.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Road
{
    public class WaypointEvent : BaseEvent<WaypointEventType, IWaypoint>
    {
        public WaypointEvent(WaypointEventType eventSubtype, IWaypoint waypoint)
        {
            EventSubtype = eventSubtype;
            Target = waypoint;
        }
    }
}
