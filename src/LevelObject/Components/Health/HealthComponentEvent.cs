/*
 * Event carrying a HealthComponent and the kind of health change, both set once by the
 * constructor.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Health
{
    public class HealthComponentEvent : BaseEvent<HealthComponentEventType, HealthComponent>
    {
        public HealthComponentEvent(HealthComponentEventType eventSubtype, HealthComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
