/*
 * Runs a TaskAvailableTrigger at play time. Between Start and Stop it listens for resource value
 * changes, level object state changes and waypoint unblocking, and it reruns the trigger's
 * availability check on each of them. The first success marks the handler complete and dispatches
 * TriggerHandlerComplete.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;

namespace Belmera.Game.TaskManagement
{
    public class TaskAvailableTriggerHandler : ITriggerHandler
    {
        /// <summary>
        /// A single success completes the handler, so progress is only ever 0 of 1 or 1 of 1.
        /// </summary>
        public int NeededCount => 1;
        public int CurrentCount => IsComplete ? 1 : 0;
        public bool IsComplete { get; private set; }

        private TaskAvailableTrigger _taskAvailableTrigger;

        /// <summary>
        /// Buffer that every check reuses and that CheckTaskAvailability refills, so each event
        /// needs no new list.
        /// </summary>
        private List<LevelObject.LevelObject> _levelObjects;

        public TaskAvailableTriggerHandler(TaskAvailableTrigger taskAvailableTrigger)
        {
            _taskAvailableTrigger = taskAvailableTrigger;
            _levelObjects = new List<LevelObject.LevelObject>();
        }
        
        public void Start()
        {
            // Start resets completion, so a restarted handler can fire again. It then checks
            // immediately, so a task that is already available completes without waiting for an
            // event.
            IsComplete = false;
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<WorkWaypointComponentEvent>(OnWorkWaypointEvent);
            CheckTrigger();
        }

        /// <summary>
        /// Listeners are removed, but IsComplete keeps its value.
        /// </summary>
        public void Stop()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkWaypointComponentEvent>(OnWorkWaypointEvent);
        }

        private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
        {
            CheckTrigger();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged) {
                return;
            }

            CheckTrigger();
        }
        
        private void OnWorkWaypointEvent(WorkWaypointComponentEvent workWaypointComponentEvent)
        {
            if (workWaypointComponentEvent.EventSubtype != LevelObject.Components.Common.Waypoints.WaypointsComponentEventType.Unblocked) {
                return;
            }

            CheckTrigger();
        }

        private void CheckTrigger()
        {
            // Nothing is checked before the level has started. A later event will rerun the check.
            if (!SceneSingleton<Level.Level>.Instance.Started) {
                return;
            }

            // Once the handler is complete, later events do nothing, so the completion event goes
            // out only once per Start.
            if (IsComplete) {
                return;
            }
            
            if (!_taskAvailableTrigger.CheckTaskAvailability(ref _levelObjects)) {
                return;
            }
            
            IsComplete = true;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.TriggerHandlerComplete, this));
        }
    }
}
