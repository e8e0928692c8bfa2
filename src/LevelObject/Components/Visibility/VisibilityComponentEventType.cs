/*
 * Event subtypes of visibility components: Visible and Invisible.
 */
namespace Belmera.Game.LevelObject.Components.Visibility
{
    public enum VisibilityComponentEventType
    {
        Visible,
        Invisible
    }
}
