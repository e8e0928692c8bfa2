/*
 * State types of producer components, from one-time to continuous producing.
 */
namespace Belmera.Game.LevelObject.Components.Producer
{
    public enum BaseProducerComponentStateType
    {
        OneTimeProducing,
        ContinuousProducing,
        ContinuousProducingWithoutWaitGathering
    }
}
