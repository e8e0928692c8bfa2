/*
 * Carries the mouse handler that Level chose for a press, without the pointer position.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level
{
    public class LevelMouseEvent : BaseEvent<LevelMouseEventType, IOnLevelMouseHandler>
    {
        public LevelMouseEvent(LevelMouseEventType eventSubtype, IOnLevelMouseHandler target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
