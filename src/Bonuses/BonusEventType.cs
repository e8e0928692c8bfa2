/*
 * Subtypes of BonusEvent: a bonus joining or leaving the active set.
 */
namespace Belmera.Game.Bonuses
{
    public enum BonusEventType
    {
        Added,
        Removed
    }
}
