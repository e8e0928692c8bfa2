/*
 * Lists the two waypoint events: a waypoint added and one removed.
 */
namespace Belmera.Game.Road
{
    public enum WaypointEventType
    {
        WaypointAdded,
        WaypointRemoved
    }
}
