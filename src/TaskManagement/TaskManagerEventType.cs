/*
 * Lists the three task-manager events: a task queued, completed or cancelled.
 */
namespace Belmera.Game.TaskManagement
{
    public enum TaskManagerEventType
    {
        TaskQueued,
        TaskComplete,
        TaskCancelled
    }
}
