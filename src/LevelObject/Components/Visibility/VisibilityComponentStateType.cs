/*
 * State types of visibility components; Visible is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Visibility
{
    public enum VisibilityComponentStateType
    {
        Visible
    }
}
