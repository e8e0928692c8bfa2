/*
 * Event subtypes of visibility area components: Activate and Diactivate.
 */
namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public enum VisibilityAreaComponentEventType
    {
        Activate,
        Diactivate
    }
}
