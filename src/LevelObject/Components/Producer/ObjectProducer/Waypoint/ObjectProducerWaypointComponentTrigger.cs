/*
 * Trigger, creatable as an asset, for object producer waypoint events. It uses the shared waypoint
 * event subtype enum and resolves each event to the level object that owns the waypoint component.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint
{
    [CreateAssetMenu(
        menuName = "Belmera/Trigger/Object producer waypoint trigger",
        fileName = "ObjectProducerWaypointTrigger"
    )]
    public class ObjectProducerWaypointComponentTrigger :
        TriggerWithLevelObject<ObjectProducerWaypointComponentEvent, WaypointsComponentEventType,
            ObjectProducerWaypointComponent>
    {
        protected override LevelObject GetEventLevelObject(ObjectProducerWaypointComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
