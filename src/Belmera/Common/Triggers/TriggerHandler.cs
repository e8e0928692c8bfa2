/*
 * Listens on the scene's event bus between Start and Stop and counts events whose subtype matches
 * and that the owning trigger accepts. Start resets the count and re-registers, so restarting
 * counts from zero with a single listener. Completion is reported once per Start.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Counts events of its event type that its trigger accepts. Every count dispatches
    /// TriggerHandlerUpdate; the count that first reaches NeededCount also completes the handler.
    /// </summary>
    public class TriggerHandler<TEvent, TEventType, TTarget> : ITriggerHandler
        where TEvent : BaseEvent<TEventType, TTarget>
        where TEventType : struct, IConvertible
    {
        public TriggerHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TTarget> trigger)
        {
            NeededCount = neededCount;
            EventType = eventType;
            Trigger = trigger;
        }

        public Trigger<TEvent, TEventType, TTarget> Trigger { get; }
        public TEventType EventType { get; }
        public int NeededCount { get; }
        public int CurrentCount { get; private set; }
        public bool IsComplete { get; private set; }

        public virtual void Start()
        {
            CurrentCount = 0;
            IsComplete = false;
            // A restart without Stop (as a cancelable level condition does) must not listen twice.
            SceneSingleton<EventManager>.Instance.RemoveEventListener<TEvent>(OnEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TEvent>(OnEvent);
        }

        public virtual void Stop()
        {
            // Instance is null once the bus is destroyed, so a Stop during teardown just skips the
            // removal.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TEvent>(OnEvent);
        }

        protected void IncreaseCount()
        {
            CurrentCount++;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.TriggerHandlerUpdate, this));

            // For example, with NeededCount 2: the first event sends Update; the second sends
            // Update then Complete; a third sends Update only. With NeededCount 0, completion
            // comes on the first counted event, not at Start.
            if (IsComplete || CurrentCount < NeededCount)
            {
                return;
            }

            IsComplete = true;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.TriggerHandlerComplete, this));
        }

        private void OnEvent(TEvent triggerEvent)
        {
            // TEventType is a generic struct, so the subtype is compared through EqualityComparer
            // rather than ==.
            if (!EqualityComparer<TEventType>.Default.Equals(triggerEvent.EventSubtype, EventType) ||
                !Trigger.EventFitsConditions(triggerEvent, this))
            {
                return;
            }

            IncreaseCount();
        }
    }
}
