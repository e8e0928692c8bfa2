/*
 * State types of worker components; Active is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
    public enum WorkerComponentStateType
    {
        Active
    }
}
