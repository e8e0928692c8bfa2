/*
 * Serialized state for the road blocker component: the inspector-edited list of blocker waypoints
 * that the waypoints base class reads through Waypoints.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.Road;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.RoadBlocker
{
    /// <summary>
    /// Данные работы компонента блокирующего клетку.
    /// </summary>
    [System.Serializable]
    public class RoadBlockerComponentState : AbstractWaypointsComponentState<RoadBlockerWaypoint>
    {
        [SerializeField]
        private List<RoadBlockerWaypoint> _waypoints;
        /// <summary>
        /// Exposes the serialized list as a read-only sequence.
        /// </summary>
        public override IEnumerable<RoadBlockerWaypoint> Waypoints => _waypoints;
    }
}
