/*
 * Event subtypes of health components; HealthChanged is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Health
{
    public enum HealthComponentEventType
    {
        HealthChanged
    }
}
