/*
 * Area component that, once activation completes, applies its state's additional task costs to
 * each affected TaskCostModifierComponent and announces this with a Modified event. On
 * deactivation it calls Clear on the same components. The set of affected components comes from
 * the area base class.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Utils.Singleton;

namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    public class TaskCostModifierAreaComponent : AbstractAreaComponent<TaskCostModifierAreaComponentState, TaskCostModifierComponent>
    {
        protected override void OnActivationComplete()
        {
            // Runs the base class first so that AffectedComponents is in place before the costs
            // are applied.
            base.OnActivationComplete();
            
            foreach (var affectedComponent in AffectedComponents)
            {
                affectedComponent.Modify(CurrentState.AdditionalCosts);
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TaskCostModifierAreaComponentEvent(TaskCostModifierAreaComponentEventType.Modified, this));
        }

        protected override void DeactivateCurrentState()
        {
            // Every affected component is cleared after the base deactivation runs.
            base.DeactivateCurrentState();
            foreach (var affectedComponent in AffectedComponents)
            {
                affectedComponent.Clear();
            }
        }
    }
}
