/*
 * Handler made by TaskTrigger.GetHandler, optionally bound to a level object; it passes task
 * membership checks back to the trigger it came from.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;

namespace Belmera.Game.TaskManagement
{
    public class TaskTriggerHandler : TriggerWithLevelObjectHandler<TaskInQueueEvent, TaskManagerEventType, TaskInQueue>
    {
        public TaskTriggerHandler(int neededCount, TaskManagerEventType eventType, Trigger<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> trigger) : base(neededCount, eventType, trigger)
        {
        }

        public TaskTriggerHandler(int neededCount, TaskManagerEventType eventType, Trigger<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> trigger, LevelObject.LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
        {
            TargetLevelObject = targetLevelObject;
        }

        public bool ContainsTask(Task task)
        {
            // The explicit cast needs Trigger to be a TaskTrigger; any other trigger type throws
            // InvalidCastException.
            return ((TaskTrigger) Trigger).ContainsTask(task);
        }
    }
}
