/*
 * Asset-defined trigger for task events. It accepts an event only when the queued task is in
 * _possibleTasks, where an empty list accepts every task, and the base conditions also hold. Its
 * handlers can be bound to one level object, which is compared against the task's target.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Task trigger", fileName = "TaskTrigger")]
    public class TaskTrigger : TriggerWithLevelObject<TaskInQueueEvent, TaskManagerEventType, TaskInQueue>
    {
        [SerializeField]
        private List<Task> _possibleTasks;
        
        public override ITriggerHandler GetHandler()
        {
            return new TaskTriggerHandler(NeededCount, EventType, this);
        }

        public override ITriggerHandler GetHandler(LevelObject.LevelObject levelObject)
        {
            return new TaskTriggerHandler(NeededCount, EventType, this, levelObject);
        }

        public override bool EventFitsConditions(TaskInQueueEvent triggerEvent, TriggerHandler<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> triggerHandler)
        {
            return ContainsTask(triggerEvent.Target.Task) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }
        
        public bool ContainsTask(Task task)
        {
            // An empty list means no filtering at all.
            return _possibleTasks.Count == 0 || _possibleTasks.Contains(task);
        }

        protected override LevelObject.LevelObject GetEventLevelObject(TaskInQueueEvent triggerEvent)
        {
            // The event's level object is the task target, not its initiator.
            return triggerEvent.Target.Target;
        }
    }
}
