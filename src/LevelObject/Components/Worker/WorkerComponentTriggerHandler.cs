/*
 * Trigger handler for worker triggers that also counts a state already true at start. Given a
 * level object, it resolves that object's WorkerComponent as Target and, on Start, runs a
 * coroutine on the object that waits to the end of the frame and then asks the trigger to evaluate
 * a null event. Stop halts that coroutine.
 */
using System.Collections;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    public class WorkerComponentTriggerHandler : TriggerWithLevelObjectHandler<WorkerComponentEvent,
        WorkerComponentEventType, WorkerComponent>
    {
        /// <summary>
        /// Kept so Stop can halt the pending check.
        /// </summary>
        private Coroutine _checkCoroutine;

        public WorkerComponentTriggerHandler(int neededCount, WorkerComponentEventType eventType,
            Trigger<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> trigger) : base(
            neededCount, eventType, trigger)
        {
        }

        public WorkerComponentTriggerHandler(int neededCount, WorkerComponentEventType eventType,
            Trigger<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> trigger,
            LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
        {
            TargetLevelObject = targetLevelObject;
            Target = targetLevelObject.GetComponent<WorkerComponent>();
        }

        /// <summary>
        /// Null for handlers created without a level object.
        /// </summary>
        public WorkerComponent Target { get; }

        public override void Start()
        {
            base.Start();

            // Without a target object there is nothing to check and no object to run a coroutine
            // on.
            if (TargetLevelObject != null)
            {
                _checkCoroutine = TargetLevelObject.StartCoroutine(DelayedCheck());
            }
        }

        public override void Stop()
        {
            base.Stop();

            if (_checkCoroutine != null && TargetLevelObject != null)
            {
                TargetLevelObject.StopCoroutine(_checkCoroutine);
            }
        }

        private IEnumerator DelayedCheck()
        {
            // Waiting to the end of the frame lets the worker's state settle in the same frame
            // before checking.
            yield return new WaitForEndOfFrame();

            // A null event makes the trigger test the worker's current task state instead of a
            // dispatched event.
            if (Trigger.EventFitsConditions(null, this))
            {
                IncreaseCount();
            }
        }
    }
}
