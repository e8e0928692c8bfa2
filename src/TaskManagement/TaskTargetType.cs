/*
 * Enumerates the four task-target kinds, one of them named Deprecated.
 */
namespace Belmera.Game.TaskManagement
{
    public enum TaskTargetType
    {
        TaskInitiator,
        PreviousTaskTarget,
        LevelObjectWithTags,
        Deprecated
    }
}
