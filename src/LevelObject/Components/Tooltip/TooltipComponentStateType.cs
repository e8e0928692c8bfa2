/*
 * State types of tooltip components; Shown is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Tooltip
{
    public enum TooltipComponentStateType
    {
        Shown
    }
}
