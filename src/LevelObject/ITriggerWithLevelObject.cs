/*
 * A trigger whose handler is made for a given level object, with a target type.
 */
using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject
{
    public interface ITriggerWithLevelObject
    {
        TriggerWithLevelObjectType TargetType { get; }
        ITriggerHandler GetHandler(LevelObject levelObject);
    }
}
