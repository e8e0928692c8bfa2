/*
 * Which level object a trigger with a level object targets.
 */
namespace Belmera.Game.LevelObject
{
    public enum TriggerWithLevelObjectType
    {
        Any,
        TriggerOwner,
        LevelObjectWithTags,
        Deprecated
    }
}
