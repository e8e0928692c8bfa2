/*
 * State types of level resource limit modifiers: OnlyWhenActive or Permanent.
 */
namespace Belmera.Game.LevelObject.Components.LevelResourceLimitModifier
{
    public enum LevelResourceLimitModifierComponentStateType
    {
        OnlyWhenActive,
        Permanent
    }
}
