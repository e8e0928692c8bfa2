/*
 * Event carrying a visibility change subtype and the VisibilityComponent whose flag flipped.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    public class VisibilityComponentEvent : BaseEvent<VisibilityComponentEventType, VisibilityComponent>
    {
        public VisibilityComponentEvent(VisibilityComponentEventType eventSubtype,
            VisibilityComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
