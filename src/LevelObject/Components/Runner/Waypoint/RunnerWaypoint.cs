/*
 * Serializable waypoint for runners that never acts as a blocker and never replaces connections.
 */
using System;
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.Runner.Waypoint
{
    [Serializable]
    public class RunnerWaypoint : AbstractWaypoint
    {
        public override bool Blocker => false;

        public override bool ReplaceConnections => false;
    }
}
