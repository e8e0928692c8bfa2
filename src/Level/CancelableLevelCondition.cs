/*
 * Counts progress toward a level condition and lets a separate cancel trigger take progress back.
 * The inherited trigger handler adds one per Update or Start event and the cancel handler
 * subtracts one, with a LevelConditionEvent Update sent after each change. CheckComplete flips
 * IsComplete in both directions. Completing arms the cancel handler, and dropping below
 * NeededCount restarts the main handler. StopListen resets the count and the completion flag and
 * drops the cancel handler.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level
{
    [System.Serializable]
    public class CancelableLevelCondition : LevelCondition
    {
        /// <summary>
        /// Reads this class's own counter, which cancels can lower.
        /// </summary>
        public override int CurrentCount => _currentCount;

        private int _currentCount;

        [SerializeField]
        private BaseTrigger _cancelTrigger;

        private ITriggerHandler _cancelTriggerHandler;

        public override void StartListen()
        {
            base.StartListen();

            // The cancel handler is created once and only when a cancel trigger is assigned. It is
            // not started here; CheckComplete starts it after completion.
            if (_cancelTriggerHandler != null || _cancelTrigger == null)
                return;

            _cancelTriggerHandler = _cancelTrigger.GetHandler();
        }

        public override void StopListen()
        {
            base.StopListen();

            // Resetting here makes the next StartListen begin from zero and not complete.
            _currentCount = 0;
            IsComplete = false;

            if (_cancelTriggerHandler == null)
                return;

            _cancelTriggerHandler.Stop();
            _cancelTriggerHandler = null;
        }

        protected override void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Events from handlers other than these two are ignored.
            if (_triggerHandler != triggerHandlerEvent.Target && _cancelTriggerHandler != triggerHandlerEvent.Target)
                return;

            // Only Update and Start subtypes change the count.
            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerHandlerUpdate && triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerHandlerStart)
                return;

            if (_triggerHandler == triggerHandlerEvent.Target)
                _currentCount++;
            else
                _currentCount = Mathf.Clamp(_currentCount - 1, 0, int.MaxValue);

            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Update, this));
            CheckComplete();

            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerHandlerStart)
                return;

            // The handler that sent a Start event is stopped. This runs after CheckComplete, which
            // may already have started the other handler.
            triggerHandlerEvent.Target.Stop();
        }

        protected override void CheckComplete()
        {
            // Example: with NeededCount 3, a third hit sets the count to 3 and sends Complete. A
            // cancel then brings it to 2 and takes the else branch.
            if (CurrentCount >= NeededCount && !IsComplete)
            {
                IsComplete = true;
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Complete, this));

                // After completing, progress is kept and the cancel trigger is armed; only cancels
                // that drop CurrentCount below NeededCount revert completion.
                if(_cancelTriggerHandler != null)
                    _cancelTriggerHandler.Start();
            }
            else if (CurrentCount < NeededCount && IsComplete)
            {
                IsComplete = false;
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.CancelComplete, this));

                // Restarts the main handler so lost progress can be earned again.
                _triggerHandler.Start();
            }
        }
    }
}
