/*
 * Event subtypes of resource value producers; Produced is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    public enum ResourceValueProducerComponentEventType
    {
        Produced
    }
}
