/*
 * Carries an object producer event subtype and the producer; ObjectProducerComponent sends it when
 * a cycle starts and when a batch is produced.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public class ObjectProducerEvent : BaseEvent<ObjectProducerEventType, ObjectProducerComponent>
    {
        public ObjectProducerEvent(ObjectProducerEventType eventSubtype, ObjectProducerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
