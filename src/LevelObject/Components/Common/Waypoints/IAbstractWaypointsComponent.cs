namespace Belmera.Game.LevelObject.Components.Common.Waypoints
{
    /// <summary>
    /// Marks a component that puts waypoints of its object on the road.
    /// </summary>
    public interface IAbstractWaypointsComponent
    {
    }
}
