/*
 * State types of UI element position components; Placed is the only value.
 */
namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    public enum UIElementsPositionsComponentStateType
    {
        Placed
    }
}
