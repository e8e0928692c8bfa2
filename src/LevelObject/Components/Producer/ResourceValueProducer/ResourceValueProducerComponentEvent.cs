/*
 * Event carrying a subtype and the producer component that raised it; the producer dispatches it
 * with Produced after adding its resources.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    public class ResourceValueProducerComponentEvent : BaseEvent<ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        public ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType componentEventSubtype, ResourceValueProducerComponent target)
        {
            EventSubtype = componentEventSubtype;
            Target = target;
        }
    }
}
