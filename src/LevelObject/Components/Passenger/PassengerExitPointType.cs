/*
 * The kinds of exit point a passenger can leave transport at.
 */
namespace Belmera.Game.LevelObject.Components.Passenger
{
    public enum PassengerExitPointType
    {
        TransportLandingPoint,
        RoadPointWithTag,
        WithoutChange
    }
}
