/*
 * Event subtypes dispatched about passenger components and their transport.
 */
namespace Belmera.Game.LevelObject.Components.Passenger
{
    public enum PassengerComponentEventType
    {
        TransportArrived,
        LandingFailed,
        ExitFromTransport,
        PassengerMoved
    }
}
