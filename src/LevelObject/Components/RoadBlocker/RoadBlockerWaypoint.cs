/*
 * Waypoint whose Blocker and ReplaceConnections always return true; RunnerComponent stops at any
 * blocker it reaches within tolerance.
 */
using System;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.Road;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.RoadBlocker
{
    /// <summary>
    /// Данные клетки дороги.
    /// </summary>
    [Serializable]
    public class RoadBlockerWaypoint : AbstractWaypoint
    {
        public override bool Blocker => true;

        public override bool ReplaceConnections => true;
    }
}
