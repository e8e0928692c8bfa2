/*
 * Event subtypes of task cost modifier area components; Modified is the only value.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    public enum TaskCostModifierAreaComponentEventType
    {
        Modified
    }
}
