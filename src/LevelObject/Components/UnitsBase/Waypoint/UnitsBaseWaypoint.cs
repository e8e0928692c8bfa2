/*
 * Waypoint type for a units base that reports itself as never blocking and as replacing
 * connections.
 */
using System;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils.Tags;

namespace Belmera.Game.LevelObject.Components.UnitsBase.Waypoint
{
	[Serializable]
	public class UnitsBaseWaypoint : AbstractWaypoint
	{
		public override bool Blocker           => false;
		public override bool ReplaceConnections => true;
	}
}
