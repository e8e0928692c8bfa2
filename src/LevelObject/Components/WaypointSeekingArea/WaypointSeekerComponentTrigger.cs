/*
 * Trigger asset, creatable from the asset menu, that reacts to waypoint seeker events and takes
 * each event's level object from the seeker component the event targets.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeekingArea
{
	[CreateAssetMenu(menuName = "Belmera/Trigger/Waypoint seeker trigger")]
	public class WaypointSeekerComponentTrigger : TriggerWithLevelObject<WaypointSeekerComponentEvent, WaypointSeekerComponentEventType, WaypointSeekerComponent>
	{
		protected override LevelObject GetEventLevelObject(WaypointSeekerComponentEvent triggerEvent) { return triggerEvent.Target.LevelObject; }
	}
}
