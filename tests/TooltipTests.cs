/*
 * Checks that a tooltip component exposes the tags and text of the state matching the level
 * object's current state, and null when that state has none.
 */
using Belmera.Game.LevelObject.Components.Tooltip;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class TooltipTests : SceneTest
    {
        [Fact]
        public void GivesTheActiveStatesTagsAndTextAndNothingWithoutOne()
        {
            // "Built" has a tooltip, "Gone" has none.
            var tooltip = Build("House", Vector3.zero, gameObject =>
            {
                AddLevelObject(gameObject, "Built", State("Built"), State("Gone"));
                AddWithStates<TooltipComponent, TooltipComponentState>(gameObject,
                    ComponentState<TooltipComponentState>(TooltipComponentStateType.Shown, new[] { "Built" },
                        ("_tags", Tags("house", "wood")), ("_tooltipText", "tooltip.house")));
            }).GetComponent<TooltipComponent>();
            // Before the first tick no component state is in effect, so the tooltip reports null
            // even though the object starts in "Built".
            Assert.Null(tooltip.GetCurrentState());
            Tick(0.02f);

            Assert.Equal(new[] { "house", "wood" }, tooltip.GetCurrentState().Tags);
            Assert.Equal("tooltip.house", tooltip.GetCurrentState().TooltipText);

            // Switching to "Gone", which has no tooltip state, makes the component report null at
            // once, without another tick.
            tooltip.LevelObject.CurrentStateName = "Gone";
            Assert.Null(tooltip.GetCurrentState());
        }
    }
}
