/*
 * Announces the level's start or completion, with the level as target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level
{
    public class LevelEvent : BaseEvent<LevelEventType, Level>
    {
        public LevelEvent(LevelEventType eventSubtype, Level target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
