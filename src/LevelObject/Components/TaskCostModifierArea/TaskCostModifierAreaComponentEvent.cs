/*
 * Event pairing a subtype with the area component that raised it; the area dispatches Modified
 * after applying its costs.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    public class TaskCostModifierAreaComponentEvent : BaseEvent<TaskCostModifierAreaComponentEventType, TaskCostModifierAreaComponent>
    {
        public TaskCostModifierAreaComponentEvent(TaskCostModifierAreaComponentEventType eventSubtype, TaskCostModifierAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
