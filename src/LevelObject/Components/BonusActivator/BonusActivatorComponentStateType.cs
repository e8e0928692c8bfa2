/*
 * State types for the bonus activator component; only Active exists.
 */
namespace Belmera.Game.LevelObject.Components.BonusActivator
{
    public enum BonusActivatorComponentStateType
    {
        Active
    }
}
