/*
 * State types of passenger components; WaitingForTransport is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Passenger
{
    public enum PassengerComponentStateType
    {
        WaitingForTransport
    }
}
