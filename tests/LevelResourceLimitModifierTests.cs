/*
 * Checks a level object component that raises a resource's limit while its object is in a listed
 * state, and how the level clamps counts to that limit. An OnlyWhenActive modifier adds its amount
 * only while the state lasts, while a Permanent one keeps it after the state ends. Each test
 * builds a warehouse whose Built state adds to the wood limit, ticks once to start it, then
 * changes states and counts.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.LevelResourceLimitModifier;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class LevelResourceLimitModifierTests : SceneTest
    {
        private readonly Resource _wood = Create<Resource>();

        [Fact]
        public void OnlyWhenActiveModifierRaisesTheLimitWhileItsStateLasts()
        {
            // Base limit 5; with the warehouse's 3 added the limit is 8, so adding 20 stops at 8.
            Level.ModifyResourceLimit(_wood, 5);
            var warehouse = BuildWarehouse(LevelResourceLimitModifierComponentStateType.OnlyWhenActive, 3f);
            Tick(0.02f);

            Level.ModifyResourceCount(_wood, 20);
            Assert.Equal(8f, Level.GetResourceCount(_wood));

            // Taking the limit back keeps the count but lets it rise no more until it is under.
            warehouse.CurrentStateName = "Ruined";
            // The limit is back to 5 while the count is still 8, so adding 1 is refused and the
            // count stays at 8.
            Level.ModifyResourceCount(_wood, 1);
            Assert.Equal(8f, Level.GetResourceCount(_wood));
            Level.ModifyResourceCount(_wood, -4);
            // 8 - 4 gives 4, then 4 + 3 gives 7, which is clamped to the limit of 5.
            Level.ModifyResourceCount(_wood, 3);
            Assert.Equal(5f, Level.GetResourceCount(_wood));
        }

        [Fact]
        public void PermanentModifierKeepsItsTruncatedLimitAfterItsStateEnds()
        {
            // Wood had no limit: it starts from zero, so 2.7 truncated gives 2.
            var warehouse = BuildWarehouse(LevelResourceLimitModifierComponentStateType.Permanent, 2.7f);
            Tick(0.02f);
            warehouse.CurrentStateName = "Ruined";

            Level.ModifyResourceCount(_wood, 10);

            // The limit of 2 stays after the state becomes Ruined, so adding 10 is clamped to 2.
            Assert.Equal(2f, Level.GetResourceCount(_wood));
        }

        // An object whose state "Built" adds the count to the wood limit.
        private LevelObject.LevelObject BuildWarehouse(LevelResourceLimitModifierComponentStateType type, float count)
        {
            return Build("Warehouse", Vector3.zero, gameObject =>
            {
                AddLevelObject(gameObject, "Built", State("Built"), State("Ruined"));
                AddWithStates<LevelResourceLimitModifierComponent, LevelResourceLimitModifierComponentState>(gameObject,
                    ComponentState<LevelResourceLimitModifierComponentState>(type, new[] { "Built" },
                        ("_resourceLimitsModifiers", new List<ResourceValue> { Create<ResourceValue>(("_resource", _wood), ("_count", count)) })));
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
