/*
 * Event subtypes of tween components, at the start and completion of a tween.
 */
namespace Belmera.Game.LevelObject.Components.Tween
{
    public enum TweenComponentEventType
    {
        TweenStart,
        TweenComplete
    }
}
