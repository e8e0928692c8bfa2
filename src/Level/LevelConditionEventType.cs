/*
 * Subtypes of a level condition event; Level checks completion only on Complete.
 */
namespace Belmera.Game.Level
{
    public enum LevelConditionEventType
    {
        Update,
        Complete,
        CancelComplete
    }
}
