/*
 * State types of runner components, naming what a runner heads for.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerStateType
    {
        Idle,
        TaggedWaypoint,
        Task,
        Random
    }
}
