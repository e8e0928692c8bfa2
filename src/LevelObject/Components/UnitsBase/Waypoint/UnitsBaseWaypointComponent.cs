/*
 * Exposes the state's single waypoint and way tags, both null when there is no state, and runs the
 * base blocking check only when the state sets CanBeBlocked.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils;
using Belmera.Utils.Tags;

namespace Belmera.Game.LevelObject.Components.UnitsBase.Waypoint
{
	public class UnitsBaseWaypointComponent : AbstractWaypointsComponent<UnitsBaseWaypointComponent, UnitsBaseWaypointComponentState, UnitsBaseWaypoint, UnitsBaseWaypointComponentEvent>
	{
		public UnitsBaseWaypoint Waypoint => CurrentState?.Waypoint;
		public override IReadOnlyCollection<string> PossibleWayTags => CurrentState?.PossibleWayTags;
		protected override void CheckIfBlocked()
		{
			if (CurrentState.CanBeBlocked)
			{
				base.CheckIfBlocked();
			}
		}
	}
}
