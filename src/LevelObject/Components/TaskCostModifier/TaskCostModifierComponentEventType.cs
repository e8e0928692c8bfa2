/*
 * Event subtypes of task cost modifier components; Modified is the only value.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    public enum TaskCostModifierComponentEventType
    {
        Modified
    }
}
