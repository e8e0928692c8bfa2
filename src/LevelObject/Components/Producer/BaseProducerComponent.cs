/*
 * Base for components that build up progress over time and call Produce when progress reaches one.
 * Activation starts a coroutine, but only once the level has started; before that, the component
 * waits for the level Start event. About every 0.1 seconds the coroutine adds the elapsed time
 * divided by the state's Time and multiplied by SpeedModifier, and mirrors progress into an
 * optional animator parameter. Deactivation stops the coroutine, unsubscribes and resets progress
 * to zero.
 */
using System.Collections;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer
{
    public abstract class BaseProducerComponent<T> : BaseComponent<T, BaseProducerComponentStateType> where T :
        BaseProducerComponentState
    {
        [SerializeField]
        [AnimatorParameterSelector]
        private string _animatorProgressParameter;

        [SerializeField]
        [AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        private Animator _animator;
        /// <summary>
        /// Multiplies progress gain; it starts at zero and ObjectProducerComponent sets it in
        /// RefreshResultSpeedBonus.
        /// </summary>
        private float _speedModifier;

        private Coroutine _producingCoroutine;
        private float _progress;
        /// <summary>
        /// Progress follows the time that actually passed between steps rather than assuming
        /// exactly 0.1 seconds.
        /// </summary>
        private float _lastStepTime;

        protected float SpeedModifier
        {
            get { return _speedModifier; }
            set { _speedModifier = value; }
        }

        protected override void Awake()
        {
            base.Awake();

            _animator = LevelObject.GetComponent<Animator>();
        }

        protected override void ActivateCurrentState()
        {
            StartProducing();

            // StartProducing does nothing before the level starts, so the level Start event calls
            // it later.
            if (!Level.Level.Instance.Started)
            {
                EventManager.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
            }
        }

        private void OnLevelEvent(LevelEvent levelEvent)
        {
            // The listener stays subscribed after Start until the state is deactivated.
            if (levelEvent.EventSubtype == LevelEventType.Start)
            {
                StartProducing();
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            EventManager.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);

            StopProducing();

            // Progress is reset and pushed to the animator so a deactivated producer shows no
            // partial progress.
            _progress = 0;
            UpdateAnimatorProgressParameter();
        }

        protected virtual void RefreshResultSpeedBonus()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorSpeedBonusParameter))
            {
                _animator.SetFloat(
                    AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _speedModifier);
            }
        }

        protected virtual void StartProducing()
        {
            if (Level.Level.Instance == null || !Level.Level.Instance.Started)
            {
                return;
            }

            // Restarting discards partial progress; ObjectProducerComponent.Produce calls
            // StopProducing before starting again.
            _progress = 0f;

            _producingCoroutine = StartCoroutine(Producing());
        }

        protected void StopProducing()
        {
            if (_producingCoroutine == null)
            {
                return;
            }

            StopCoroutine(_producingCoroutine);
            _producingCoroutine = null;
        }

        protected abstract void Produce();

        private IEnumerator Producing()
        {
            var waitForTime = new WaitForSeconds(0.1f);

            _lastStepTime = Time.time;
            while (true)
            {
                // Wait to smooth updating
                yield return waitForTime;
                var elapsedTime = Time.time - _lastStepTime;
                _lastStepTime = Time.time;

                // Production stops for good once the level is complete, and progress is left where
                // it was.
                if (Level.Level.Instance.Complete)
                {
                    yield break;
                }

                // A time scale below 1 counts as 1. Example: Time 5, SpeedModifier 1.5 and 0.1 s
                // elapsed add 0.1 / 5 * 1.5 = 0.03, so a product takes about 34 steps.
                _progress += elapsedTime * (Time.timeScale > 1 ? Time.timeScale : 1) / CurrentState.Time * SpeedModifier;

                if (_progress >= 1f)
                {
                    Produce();
                    // Any overshoot past 1 is dropped, not carried into the next cycle.
                    _progress = 0f;

                    // The coroutine ends if no state is active after Produce, or if the state
                    // produces only once.
                    if (CurrentState == null ||
                        CurrentState.StateType == BaseProducerComponentStateType.OneTimeProducing)
                    {
                        yield break;
                    }
                }

                UpdateAnimatorProgressParameter();
            }
        }

        private void UpdateAnimatorProgressParameter()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), _progress);
            }
        }
    }
}
