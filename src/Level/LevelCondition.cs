/*
 * Gets its trigger's handler on the first StartListen and reuses it on later starts. Each
 * TriggerHandlerEvent from that handler is relayed as an Update, then completion is checked.
 * Complete is dispatched once, the first time the handler reports complete. Both counts read 0
 * until the handler exists.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level
{
    /// <summary>
    /// A goal of the level, counted through its trigger's handler while the level runs.
    /// </summary>
    [Serializable]
    public class LevelCondition
    {
        [SerializeField]
        private BaseTrigger _trigger;

        /// <summary>
        /// Created lazily and kept after StopListen, so a restart continues with the same handler.
        /// </summary>
        protected ITriggerHandler _triggerHandler;

        public virtual int CurrentCount => _triggerHandler?.CurrentCount ?? 0;
        public int NeededCount => _triggerHandler?.NeededCount ?? 0;
        public bool IsComplete { get; protected set; }

        public virtual void StartListen()
        {
            if (_triggerHandler == null)
            {
                _triggerHandler = _trigger.GetHandler();
            }

            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            _triggerHandler.Start();
        }

        public virtual void StopListen()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            _triggerHandler?.Stop();
        }

        protected virtual void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Every condition hears every handler's events, so events for other handlers are
            // dropped here.
            if (_triggerHandler != triggerHandlerEvent.Target)
            {
                return;
            }

            // Update goes out before the completion check, so listeners see Update ahead of
            // Complete.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Update, this));
            CheckComplete();
        }

        protected virtual void CheckComplete()
        {
            // Once IsComplete is set it latches, and nothing in this class resets it.
            if (IsComplete || !_triggerHandler.IsComplete)
            {
                return;
            }

            IsComplete = true;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Complete, this));
        }
    }
}
