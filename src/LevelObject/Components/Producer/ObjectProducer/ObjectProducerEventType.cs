/*
 * Event subtypes of object producers: StartProduce and Produced.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public enum ObjectProducerEventType
    {
        StartProduce,
        Produced
    }
}
