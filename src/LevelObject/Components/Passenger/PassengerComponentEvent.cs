/*
 * Carries a passenger event subtype and the passenger it concerns; PassengerComponent sends it on
 * boarding, failed landing and exit.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Passenger
{
    public class PassengerComponentEvent : BaseEvent<PassengerComponentEventType, PassengerComponent>
    {
        public PassengerComponentEvent(PassengerComponentEventType eventSubtype, PassengerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
