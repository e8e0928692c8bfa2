/*
 * Serializable state of a units base waypoint component: one waypoint, whether it may be blocked,
 * and its possible way tags.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UnitsBase.Waypoint
{
	[Serializable]
	public class UnitsBaseWaypointComponentState : AbstractWaypointsComponentState<UnitsBaseWaypoint>
	{
		[SerializeField]
		private UnitsBaseWaypoint _waypoint;
		[SerializeField]
		private bool _canBeBlocked;
		[SerializeField]
		private TagCollection _possibleWayTags;

		/// <summary>
		/// The inherited Waypoints sequence is built from the single _waypoint field through the
		/// Yield extension.
		/// </summary>
		public override IEnumerable<UnitsBaseWaypoint> Waypoints     => _waypoint.Yield<UnitsBaseWaypoint>();
		public          UnitsBaseWaypoint              Waypoint      => _waypoint;
		public          bool                           CanBeBlocked  => _canBeBlocked;
		public          ITagCollection                 PossibleWayTags => _possibleWayTags;
	}
}
