/*
 * Area component that changes the health of affected HealthComponents at a fixed interval.
 * Activation resets the counter and starts a coroutine. Each tick, the coroutine waits the
 * interval, increments the counter, applies the state's modifier to every affected component and
 * dispatches a Modified event. Deactivation stops the coroutine.
 */
namespace Belmera.Game.LevelObject.Components.HealthArea
{
    using System.Collections;
    using Common.Areas;
    using Belmera.Common.Events;
    using Health;
    using UnityEngine;
    using Utils.Singleton;

    public class HealthAreaComponent:
      AbstractAreaComponent
        <HealthAreaComponentState, HealthComponent>
    {
        private Coroutine _coroutine;

        public int ModifyTimesCounter { get; private set; }

        protected override void ActivateCurrentState()
        {
            base.ActivateCurrentState();
            ModifyTimesCounter = 0;
            _coroutine = StartCoroutine(ModifyHealth());
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
        }

        private IEnumerator ModifyHealth()
        {
            // The interval is read once when the coroutine starts, and one WaitForSeconds object
            // is reused for every tick.
            var wait = new WaitForSeconds(CurrentState.TimeInterval);
            while (true)
            {
                yield return wait;
                // The counter is incremented before dispatch, so the first event reports 1.
                ModifyTimesCounter++;
                foreach (var component in AffectedComponents)
                {
                    component.Modify(CurrentState.HealthModifier);
                }
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                  new HealthAreaComponentEvent(
                    HealthAreaComponentEventType.Modified,
                    this));
            }
        }
    }
}
