/*
 * Holds runner waypoint state with one waypoint, exposed directly and, through Yield, as the
 * Waypoints sequence the base state needs.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner.Waypoint
{
    [System.Serializable]
    public class RunnerWaypointComponentState : AbstractWaypointsComponentState<RunnerWaypoint>
    {
        [SerializeField]
        private RunnerWaypoint _waypoint;

        public override IEnumerable<RunnerWaypoint> Waypoints => _waypoint.Yield();

        public RunnerWaypoint Waypoint => _waypoint;
    }
}
