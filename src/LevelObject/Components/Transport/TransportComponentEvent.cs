/*
 * Event that pairs a transport subtype, such as a landing or unloading start or completion, with
 * the TransportComponent it concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Transport
{
	public class TransportComponentEvent : BaseEvent<TransportComponentEventType, TransportComponent>
	{
		public TransportComponentEvent(TransportComponentEventType eventSubtype, TransportComponent target)
		{
			EventSubtype = eventSubtype;
			Target       = target;
		}
	}
}
