/*
 * Event subtypes of runner components, covering running, waypoints, blockers and idle.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerComponentEventType
    {
        StartRunning,
        Moved,
        WaypointReached,
        RoadBlockerReached,
        CompleteRunning,
        TargetWaypointNotFound,
        Idle
    }
}
