/*
 * Reports a level object that changed state or was disabled, with that object as target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject
{
    public class LevelObjectEvent : BaseEvent<LevelObjectEventType, LevelObject>
    {
        public LevelObjectEvent(LevelObjectEventType eventSubtype, LevelObject target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
