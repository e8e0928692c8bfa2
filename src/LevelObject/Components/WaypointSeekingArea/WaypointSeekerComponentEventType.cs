/*
 * Event subtypes of waypoint seeker components; WaypointFound is the only value.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeekingArea
{
    public enum WaypointSeekerComponentEventType
    {
        WaypointFound
    }
}
