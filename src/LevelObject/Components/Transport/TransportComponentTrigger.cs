/*
 * Trigger asset, creatable from the asset menu, that reacts to transport events and takes each
 * event's level object from the transport component the event targets.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Transport
{
	[CreateAssetMenu(menuName = "Belmera/Trigger/Transport trigger", fileName = "TransportTrigger")]
	public class TransportComponentTrigger : TriggerWithLevelObject<TransportComponentEvent, TransportComponentEventType, TransportComponent>
	{
		protected override LevelObject GetEventLevelObject(TransportComponentEvent triggerEvent) { return triggerEvent.Target.LevelObject; }
	}
}
