/*
 * Holds the serialized subtype and event count a trigger needs, and hands out handlers that do the
 * listening and counting.
 */
using System;
using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Trigger counting events of one type and subtype; derived triggers narrow which events fit.
    /// </summary>
    public abstract class Trigger<TEvent, TEventType, TTarget> : BaseTrigger
        where TEvent : BaseEvent<TEventType, TTarget>
        where TEventType : struct, IConvertible
    {
        [SerializeField]
        private TEventType _eventType;

        [SerializeField]
        private int _neededCount;

        public TEventType EventType => _eventType;
        public int NeededCount => _neededCount;

        /// <summary>
        /// Each call returns a new handler, so every user counts separately from the field values
        /// read at that moment.
        /// </summary>
        public override ITriggerHandler GetHandler()
        {
            return new TriggerHandler<TEvent, TEventType, TTarget>(NeededCount, EventType, this);
        }

        /// <summary>
        /// The handler calls this only for events of the right subtype; this base version accepts
        /// them all.
        /// </summary>
        public virtual bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TEventType, TTarget> triggerHandler)
        {
            return true;
        }
    }
}
