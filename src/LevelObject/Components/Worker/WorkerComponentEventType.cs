/*
 * Event subtypes of worker components across a task's life.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
    public enum WorkerComponentEventType
    {
        TaskRecieved,
        TaskStarted,
        TaskComplete,
        TaskCancelled
    }
}
