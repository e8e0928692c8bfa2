/*
 * Checks a component that adds a fixed batch of resources to the level on each production cycle
 * while its object is Working. Each test builds a sawmill that makes 2 wood per 1-second cycle,
 * runs time, then reads the level's wood count. A continuous producer repeats the batch and a
 * one-time producer stops after the first one. Nothing is made before the level starts, and speed
 * bonuses whose tags match the sawmill shorten its cycle.
 */
using System.Collections.Generic;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class ResourceValueProducerTests : SceneTest
    {
        private readonly Resource _wood = Create<Resource>();

        [Fact]
        public void ContinuousProducerAddsItsResourcesEveryCycle()
        {
            BuildProducer(BaseProducerComponentStateType.ContinuousProducing);
            var events = Record<ResourceValueProducerComponentEvent>();

            Run(3.3f);

            // 3.3 seconds hold three whole 1-second cycles: 3 × 2 = 6 wood, with one event per
            // cycle.
            Assert.Equal(6f, Level.GetResourceCount(_wood));
            Assert.Equal(3, events.Count);
        }

        [Fact]
        public void ProducerWaitsForTheLevelToStart()
        {
            // A disabled level does not run its Start yet.
            Level.enabled = false;
            BuildProducer(BaseProducerComponentStateType.ContinuousProducing);
            // Two seconds pass with the level disabled, and no wood is made.
            Run(2f);
            Assert.Equal(0f, Level.GetResourceCount(_wood));

            Level.enabled = true;
            Run(1.3f);
            // Once the level is enabled, the one cycle that fits in 1.3 seconds gives 2 wood.
            Assert.Equal(2f, Level.GetResourceCount(_wood));
        }

        [Fact]
        public void OneTimeProducerStopsAfterItsFirstBatch()
        {
            BuildProducer(BaseProducerComponentStateType.OneTimeProducing);

            Run(3.3f);

            // Only the first batch of 2 wood arrives; later cycles add nothing.
            Assert.Equal(2f, Level.GetResourceCount(_wood));
        }

        [Fact]
        public void SpeedBonusForTheProducerTagsSpeedsItUpUntilRemoved()
        {
            var bonus = Create<ResourceValueProducerSpeedBonus>(("_speedModifier", 2f), ("_levelObjectTags", Tags("sawmill")));
            // Already active when the producer starts, so no event tells it.
            Level.AddBonus(bonus);
            // This bonus's mine tag does not match the sawmill, so its modifier of 10 has no
            // effect.
            Level.AddBonus(Create<ResourceValueProducerSpeedBonus>(("_speedModifier", 10f), ("_levelObjectTags", Tags("mine"))));
            BuildProducer(BaseProducerComponentStateType.ContinuousProducing);

            Run(1.3f);
            // Speed 2 halves the cycle to 0.5 seconds, so 1.3 seconds hold two cycles: 2 × 2 = 4
            // wood.
            Assert.Equal(4f, Level.GetResourceCount(_wood));

            Level.RemoveBonus(bonus);
            Run(1f);
            // Back on 1-second cycles, one more cycle completes in the next second: 4 + 2 = 6.
            Assert.Equal(6f, Level.GetResourceCount(_wood));
        }

        // A producer tagged "sawmill" whose state "Working" makes 2 wood each second.
        private void BuildProducer(BaseProducerComponentStateType type)
        {
            Build("Sawmill", Vector3.zero, gameObject =>
            {
                AddLevelObject(gameObject, "Working", State("Working"));
                SetField(gameObject.GetComponent<LevelObject.LevelObject>(), "_tags", Tags("sawmill"));
                AddWithStates<ResourceValueProducerComponent, ResourceValueProducerComponentState>(gameObject,
                    ComponentState<ResourceValueProducerComponentState>(type, new[] { "Working" }, ("_time", 1f),
                        ("_resourceValues", new List<ResourceValue> { Create<ResourceValue>(("_resource", _wood), ("_count", 2f)) })));
            });
        }
    }
}
