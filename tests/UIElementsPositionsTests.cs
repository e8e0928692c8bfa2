/*
 * Checks that a UI elements positions component returns, for a given prefab, the placement defined
 * in the component state matching the level object's current state. It returns null for a prefab
 * that has no placement, or when the current state has no component state.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class UIElementsPositionsTests : SceneTest
    {
        [Fact]
        public void GivesTheActiveStatesPlacementAndNoneForOtherPrefabsOrWithoutAState()
        {
            var bar = new GameObject("Bar prefab");
            var icon = new GameObject("Icon prefab");
            var positions = Build("House", Vector3.zero, gameObject =>
            {
                AddLevelObject(gameObject, "Built", State("Built"), State("Burnt"), State("Gone"));
                AddWithStates<UIElementsPositionsComponent, UIElementsPositionsComponentState>(gameObject,
                    Placement("Built", bar, new Vector3(0, 1)), Placement("Burnt", bar, new Vector3(0, 2)));
            }).GetComponent<UIElementsPositionsComponent>();
            Tick(0.02f);

            // In "Built" the bar gets offset (0,1), while the icon prefab appears in no placement
            // and so yields null.
            Assert.Equal(new Vector3(0, 1), positions.GetUIElementPositionFor(bar).ElementPosition);
            Assert.Equal(Vector3.one, positions.GetUIElementPositionFor(bar).ElementScale);
            Assert.Null(positions.GetUIElementPositionFor(icon));

            // The switch takes effect at once, without a tick; "Gone" has no component state and
            // so yields no placement.
            positions.LevelObject.CurrentStateName = "Burnt";
            Assert.Equal(new Vector3(0, 2), positions.GetUIElementPositionFor(bar).ElementPosition);
            positions.LevelObject.CurrentStateName = "Gone";
            Assert.Null(positions.GetUIElementPositionFor(bar));
        }

        /// <summary>
        /// Each placement holds one element made of the prefab, its position and a unit scale. It
        /// is bound to a Placed component state for a single named level-object state.
        /// </summary>
        private static UIElementsPositionsComponentState Placement(string state, GameObject prefab, Vector3 position)
        {
            var element = Create<UIElementPosition>(("_elementPrefab", prefab), ("_elementPosition", position), ("_elementScale", Vector3.one));
            return ComponentState<UIElementsPositionsComponentState>(UIElementsPositionsComponentStateType.Placed, new[] { state },
                ("_elementsPositions", new List<UIElementPosition> { element }));
        }
    }
}
