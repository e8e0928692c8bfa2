/*
 * Subtypes of a level event, dispatched by Level from Start and on completion.
 */
namespace Belmera.Game.Level
{
    public enum LevelEventType
    {
        Start,
        Complete
    }
}
