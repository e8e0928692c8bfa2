/*
 * Subtypes of the event sent when an activator adds or removes bonuses.
 */
namespace Belmera.Game.LevelObject.Components.BonusActivator
{
    public enum BonusActivatorComponentEventType
    {
        BonusesActivated,
        BonusesDeactivated
    }
}
