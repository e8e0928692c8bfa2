/*
 * Event subtypes of transport components, for the landing and unloading phases.
 */
namespace Belmera.Game.LevelObject.Components.Transport
{
    public enum TransportComponentEventType
    {
        LandingStarted,
        LandingCompleted,
        UnloadingStarted,
        UnloadingComplete
    }
}
