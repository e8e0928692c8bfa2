/*
 * Serializable state for the task cost modifier, with no fields of its own.
 */
using System;

namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
	[Serializable]
	public class TaskCostModifierComponentState : BaseComponentState<TaskCostModifierComponentStateType> { }
}
