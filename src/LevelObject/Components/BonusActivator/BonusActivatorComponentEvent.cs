/*
 * Reports that a bonus activator added or removed its bonuses, with the component as target. After
 * a deactivation, its ActiveBonuses is already empty.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.BonusActivator
{
    public class BonusActivatorComponentEvent : BaseEvent<BonusActivatorComponentEventType, BonusActivatorComponent>
    {
        public BonusActivatorComponentEvent(BonusActivatorComponentEventType eventSubtype, BonusActivatorComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
