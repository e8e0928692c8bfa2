/*
 * The effect a visibility area has on objects: Show or Hide.
 */
namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public enum VisibilityAreaEffect
    {
        Show,
        Hide
    }
}
