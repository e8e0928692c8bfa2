/*
 * State types of waypoints components; AnyOfThem is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Common.Waypoints
{
    public enum AbstractWaypointsComponentStateType
    {
        AnyOfThem
    }
}
