/*
 * Waypoint component event specialised for units base waypoints; it adds nothing to the generic
 * base event.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.UnitsBase.Waypoint
{
	public class UnitsBaseWaypointComponentEvent : AbstractWaypointsComponentEvent<UnitsBaseWaypointComponent, UnitsBaseWaypointComponentState, UnitsBaseWaypoint, UnitsBaseWaypointComponentEvent>
	{
	}
}
