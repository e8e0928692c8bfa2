/*
 * Subtypes of a level object event: StateChanged and Disabled.
 */
namespace Belmera.Game.LevelObject
{
    public enum LevelObjectEventType
    {
        StateChanged,
        Disabled
    }
}
