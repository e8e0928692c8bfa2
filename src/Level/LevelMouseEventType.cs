/*
 * Subtypes of a level mouse event; Level dispatches only MouseDown.
 */
namespace Belmera.Game.Level
{
    public enum LevelMouseEventType
    {
        MouseDown
    }
}
