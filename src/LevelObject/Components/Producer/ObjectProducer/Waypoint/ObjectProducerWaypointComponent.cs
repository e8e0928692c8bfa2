/*
 * Waypoint component paired with ObjectProducerComponent; its active state supplies the spawn
 * waypoints and the possible way tags, and both return null while no state is active.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint
{
    [RequireComponent(typeof(ObjectProducerComponent))]
    public class ObjectProducerWaypointComponent :
        AbstractWaypointsComponent<ObjectProducerWaypointComponent, ObjectProducerWaypointComponentState, ObjectProducerWaypoint,
            ObjectProducerWaypointComponentEvent>
    {
        public IEnumerable<ObjectProducerWaypoint> Waypoints => CurrentState?.Waypoints;

        public override IReadOnlyCollection<string> PossibleWayTags => CurrentState?.PossibleWayTags;
    }
}
