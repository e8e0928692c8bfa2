/*
 * Plays a tween sequence supplied by the state's ScriptableTween asset. Activation hooks the
 * completion and kill callbacks, plays the sequence and announces TweenStart. Completion announces
 * TweenComplete, and either a kill or deactivation drops the stored sequence.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using DG.Tweening;

namespace Belmera.Game.LevelObject.Components.Tween
{
	public class TweenComponent : BaseComponent<TweenComponentState, TweenComponentStateType>
	{
		private Sequence _tweenSequence;


		protected override void ActivateCurrentState()
		{
			// No state, or an asset that returns null, leaves nothing to play and sends no event;
			// a state with no ScriptableTween assigned throws here.
			_tweenSequence = CurrentState?.ScriptableTween.GetTweenSequenceFor(this);
			if (_tweenSequence == null)
			{
				return;
			}

			_tweenSequence.onComplete += OnTweenComplete;
			_tweenSequence.onKill     += OnTweenKill;
			_tweenSequence.Play();
			SceneSingleton<EventManager>.Instance.DispatchEvent(new TweenComponentEvent(TweenComponentEventType.TweenStart, this));
		}
		private void OnTweenKill()
		{
			_tweenSequence = null;
		}
		private void OnTweenComplete()
		{
			SceneSingleton<EventManager>.Instance.DispatchEvent(new TweenComponentEvent(TweenComponentEventType.TweenComplete, this));
		}
		protected override void OnActivationComplete() { }
		protected override void DeactivateCurrentState()
		{
			if (_tweenSequence == null)
			{
				return;
			}

			_tweenSequence.Kill();
			_tweenSequence = null;
		}
	}
}
