/*
 * Subtypes of a triggered state transition event; TriggersComplete is the only value.
 */
namespace Belmera.Game.LevelObject
{
    public enum TriggeredStateTransitionEventType
    {
        TriggersComplete
    }
}
