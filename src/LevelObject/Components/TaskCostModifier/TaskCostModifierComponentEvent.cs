/*
 * Event that names a task cost modifier subtype and the TaskCostModifierComponent it concerns; the
 * constructor only stores the two in EventSubtype and Target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
	public class TaskCostModifierComponentEvent : BaseEvent<TaskCostModifierComponentEventType, TaskCostModifierComponent>
	{
		public TaskCostModifierComponentEvent(TaskCostModifierComponentEventType eventSubtype, TaskCostModifierComponent target)
		{
			EventSubtype = eventSubtype;
			Target       = target;
		}
	}
}
