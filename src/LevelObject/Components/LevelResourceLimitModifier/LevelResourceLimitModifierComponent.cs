/*
 * Changes the level's resource limits by the amounts in the current state when that state
 * activates. For OnlyWhenActive states, deactivation subtracts the same amounts again; other state
 * types leave the change in place after deactivation.
 */
using Belmera.Game.LevelObject.Components;
using Belmera.Game.Level;
using UnityEngine;
using Belmera.Utils.Singleton;

namespace Belmera.Game.LevelObject.Components.LevelResourceLimitModifier
{
    public class LevelResourceLimitModifierComponent : BaseComponent<LevelResourceLimitModifierComponentState, LevelResourceLimitModifierComponentStateType>
    {
        protected override void ActivateCurrentState()
        {
            foreach (var resourceValue in CurrentState.ResourceLimitsModifiers)
            {
                // Each amount goes through an int cast before being applied.
                SceneSingleton<Game.Level.Level>.Instance.ModifyResourceLimit(resourceValue.Resource, (int)resourceValue.Count);
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            if (CurrentState.StateType == LevelResourceLimitModifierComponentStateType.OnlyWhenActive)
            {
                foreach (var resourceValue in CurrentState.ResourceLimitsModifiers)
                {
                    // Uses the same int cast negated, so a full activation and deactivation cycle
                    // leaves the limit where it started.
                    SceneSingleton<Game.Level.Level>.Instance.ModifyResourceLimit(resourceValue.Resource, -1 * (int)resourceValue.Count);
                }
            }
        }
    }
}
