/*
 * Trigger asset, creatable from the asset menu, that reacts to tween events and takes each event's
 * level object from the tween component the event targets.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
	[CreateAssetMenu(menuName = "Belmera/Trigger/Tween trigger", fileName = "TweenTrigger")]
	public class TweenComponentTrigger : TriggerWithLevelObject<TweenComponentEvent, TweenComponentEventType, TweenComponent> {
		protected override LevelObject GetEventLevelObject(TweenComponentEvent triggerEvent)
		{
			return triggerEvent.Target.LevelObject;
		}
	}
}
