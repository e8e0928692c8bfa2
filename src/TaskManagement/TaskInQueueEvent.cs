/*
 * Event carrying a queued task plus a subtype; TaskManager dispatches it when tasks are queued,
 * cancelled or completed.
 */
using Belmera.Common.Events;

namespace Belmera.Game.TaskManagement
{
    public class TaskInQueueEvent: BaseEvent<TaskManagerEventType, TaskInQueue>
    {
        public TaskInQueueEvent(TaskManagerEventType eventSubtype, TaskInQueue target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
