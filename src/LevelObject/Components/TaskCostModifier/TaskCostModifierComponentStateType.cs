/*
 * State types of task cost modifier components; Modifiable is the only value.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    public enum TaskCostModifierComponentStateType
    {
        Modifiable
    }
}
