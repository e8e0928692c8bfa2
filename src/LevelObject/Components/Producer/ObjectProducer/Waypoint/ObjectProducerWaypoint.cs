/*
 * Waypoint that is never a blocker and never replaces connections, so its road events do not make
 * waypoint components recheck blocking.
 */
using System;
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint
{
    [Serializable]
    public class ObjectProducerWaypoint : AbstractWaypoint
    {
        public override bool Blocker => false;
        public override bool ReplaceConnections => false;
    }
}
