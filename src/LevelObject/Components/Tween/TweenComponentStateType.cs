/*
 * State types of tween components; Playing is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Tween
{
    public enum TweenComponentStateType
    {
        Playing
    }
}
