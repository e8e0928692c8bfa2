/*
 * Bus event telling that a bonus was added or removed; its target is the bonus.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Bonuses
{
    public class BonusEvent : BaseEvent<BonusEventType, Bonus>
    {
        public BonusEvent(BonusEventType eventSubtype, Bonus target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
