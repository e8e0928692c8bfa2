/*
 * Trigger, creatable as an asset, that reacts to object producer events and resolves each one to
 * the level object that owns the producer component.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [CreateAssetMenu(
        menuName = "Belmera/Trigger/Object producer trigger",
        fileName = "ObjectProducerTrigger"
    )]
    public class ObjectProducerTrigger :
        TriggerWithLevelObject<ObjectProducerEvent, ObjectProducerEventType, ObjectProducerComponent>
    {
        protected override LevelObject GetEventLevelObject(ObjectProducerEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
