/*
 * Event that pairs a waypoint seeker subtype with the WaypointSeekerComponent it concerns; the
 * constructor only stores both.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.WaypointSeekingArea
{
	public class WaypointSeekerComponentEvent : BaseEvent<WaypointSeekerComponentEventType, WaypointSeekerComponent>
	{
		public WaypointSeekerComponentEvent(WaypointSeekerComponentEventType eventSubtype, WaypointSeekerComponent target)
		{
			EventSubtype = eventSubtype;
			Target       = target;
		}
	}
}
