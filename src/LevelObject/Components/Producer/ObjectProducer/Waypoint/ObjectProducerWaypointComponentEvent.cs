/*
 * Waypoint event type bound to the object producer's waypoint component, state and waypoint, with
 * no members of its own.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint
{
    public class ObjectProducerWaypointComponentEvent :
        AbstractWaypointsComponentEvent<ObjectProducerWaypointComponent, ObjectProducerWaypointComponentState, ObjectProducerWaypoint,
            ObjectProducerWaypointComponentEvent>
    {
    }
}
