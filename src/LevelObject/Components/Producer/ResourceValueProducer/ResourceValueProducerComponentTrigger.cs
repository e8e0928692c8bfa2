/*
 * Trigger asset, created from the Belmera/Trigger menu, that reacts to resource producer events
 * and resolves an event's level object from the component in its Target.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Resource value producer trigger", fileName = "ResourceValueProducerTrigger")]
    public class ResourceValueProducerComponentTrigger : TriggerWithLevelObject<ResourceValueProducerComponentEvent, ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        protected override LevelObject GetEventLevelObject(ResourceValueProducerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
