/*
 * Event carrying a visibility area subtype and the VisibilityAreaComponent that raised it.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public class VisibilityAreaComponentEvent : BaseEvent<VisibilityAreaComponentEventType, VisibilityAreaComponent>
    {
        public VisibilityAreaComponentEvent(VisibilityAreaComponentEventType eventSubtype,
            VisibilityAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
