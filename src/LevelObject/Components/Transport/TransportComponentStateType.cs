/*
 * State types of transport components: Landing, Transporting and Unloading.
 */
namespace Belmera.Game.LevelObject.Components.Transport
{
    public enum TransportComponentStateType
    {
        Landing,
        Transporting,
        Unloading
    }
}
