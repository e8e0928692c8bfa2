/*
 * Event raised by a health area after each modification tick, carrying the area component so
 * triggers can read its counter.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.HealthArea
{
    public class HealthAreaComponentEvent : BaseEvent<HealthAreaComponentEventType, HealthAreaComponent>
    {
        public HealthAreaComponentEvent(HealthAreaComponentEventType eventSubtype, HealthAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
