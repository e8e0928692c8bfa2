/*
 * State types of waypoint seeker components; Seeking is the only value.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeekingArea
{
    public enum WaypointSeekerComponentStateType
    {
        Seeking
    }
}
