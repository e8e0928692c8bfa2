/*
 * Event subtypes of waypoints components, for blocking and unblocking.
 */
namespace Belmera.Game.LevelObject.Components.Common.Waypoints
{
    public enum WaypointsComponentEventType
    {
        Blocked,
        Unblocked
    }
}
