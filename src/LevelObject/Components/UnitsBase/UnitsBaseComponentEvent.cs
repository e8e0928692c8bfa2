/*
 * Event that pairs a units base subtype, such as an arrival or a departure, with the
 * UnitsBaseComponent it concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
	public class UnitsBaseComponentEvent : BaseEvent<UnitsBaseComponentEventType, UnitsBaseComponent>
	{
		public UnitsBaseComponentEvent(UnitsBaseComponentEventType eventSubtype, UnitsBaseComponent target)
		{
			EventSubtype = eventSubtype;
			Target       = target;
		}
	}
}
