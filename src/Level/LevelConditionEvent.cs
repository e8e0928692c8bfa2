/*
 * Wraps a level condition with what happened to it; Level acts only on Complete.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level
{
    public class LevelConditionEvent : BaseEvent<LevelConditionEventType, LevelCondition>
    {
        public LevelConditionEvent(LevelConditionEventType eventSubtype, LevelCondition target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
