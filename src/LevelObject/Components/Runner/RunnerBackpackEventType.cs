/*
 * Event subtypes of runner backpacks; ResourcesMovedToTheLevel is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerBackpackEventType
    {
        ResourcesMovedToTheLevel
    }
}
