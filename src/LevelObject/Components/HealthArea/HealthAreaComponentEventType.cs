/*
 * Event subtypes of health area components; Modified is the only value.
 */
namespace Belmera.Game.LevelObject.Components.HealthArea
{
    public enum HealthAreaComponentEventType
    {
        Modified
    }
}
