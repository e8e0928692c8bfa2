/*
 * Lets other code read the active tooltip state through GetCurrentState; its three state hooks are
 * empty, so changing state does nothing else here.
 */
using Belmera.Common.Events;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tooltip
{
	[DisallowMultipleComponent]
	public class TooltipComponent : BaseComponent<TooltipComponentState, TooltipComponentStateType>
	{
		public TooltipComponentState GetCurrentState() => CurrentState;

		protected override void ActivateCurrentState() { }
		protected override void OnActivationComplete() { }
		protected override void DeactivateCurrentState() { }
	}
}
