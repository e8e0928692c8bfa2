/*
 * Serializable tween state holding the ScriptableTween asset that builds the sequence to play.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
	[Serializable]
	public class TweenComponentState : BaseComponentState<TweenComponentStateType>
	{
		[SerializeField]
		private ScriptableTween _scriptableTween;

		public ScriptableTween ScriptableTween => _scriptableTween;
	}
}
