/*
 * Event that pairs a tween subtype, such as start or completion, with the TweenComponent it
 * concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Tween
{
	public class TweenComponentEvent : BaseEvent<TweenComponentEventType, TweenComponent>
	{
		public TweenComponentEvent(TweenComponentEventType eventSubtype, TweenComponent target)
		{
			EventSubtype = eventSubtype;
			Target       = target;
		}
	}
}
