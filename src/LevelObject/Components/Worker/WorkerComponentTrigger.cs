/*
 * Asset-creatable trigger for worker events, optionally limited to a list of tasks. It creates
 * WorkerComponentTriggerHandler instances, which also evaluate the trigger once with a null event
 * to catch a worker that already has or lacks a task when the handler starts.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Worker trigger", fileName = "WorkerTrigger")]
    public class WorkerComponentTrigger : TriggerWithLevelObject<WorkerComponentEvent,
        WorkerComponentEventType, WorkerComponent>
    {
        [SerializeField]
        private List<Task> _possibleTasks;

        /// <summary>
        /// Both overloads return the worker handler, which the null-event branch below needs for
        /// its cast.
        /// </summary>
        public override ITriggerHandler GetHandler()
        {
            return new WorkerComponentTriggerHandler(NeededCount, EventType, this);
        }

        public override ITriggerHandler GetHandler(LevelObject levelObject)
        {
            return new WorkerComponentTriggerHandler(NeededCount, EventType, this, levelObject);
        }
        
        public override bool EventFitsConditions(WorkerComponentEvent triggerEvent, 
            TriggerHandler<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> triggerHandler)
        {
            // A null event is the handler's delayed initial check rather than a real event.
            if (triggerEvent == null)
            {
                var workerComponentTriggerHandler =
                    triggerHandler as WorkerComponentTriggerHandler;

                // Handlers built without a level object have no Target, so the initial check fails
                // for them.
                if (workerComponentTriggerHandler == null || 
                    workerComponentTriggerHandler.Target == null)
                    return false;

                // TaskCancelled already holds if the worker has no task; TaskRecieved holds if it
                // has one. Every other event type needs a real event.
                if (EventType == WorkerComponentEventType.TaskCancelled
                    && workerComponentTriggerHandler.Target.CurrentTask == null)
                    return true;
                
                if (EventType == WorkerComponentEventType.TaskRecieved
                    && workerComponentTriggerHandler.Target.CurrentTask != null)
                    return true;

                return false;
            }

            // Worker events are dispatched while CurrentTask is still set, so its Task can be
            // checked against the list.
            return (_possibleTasks.Count == 0 || _possibleTasks.Contains(triggerEvent.Target.CurrentTask.Task)) &&
                   base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        /// <summary>
        /// Gives the base trigger the level object that owns the worker raising the event.
        /// </summary>
        protected override LevelObject GetEventLevelObject(WorkerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
