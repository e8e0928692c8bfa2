/*
 * Checks a runner component as it follows linked road points toward a target chosen by its current
 * state. Every RunnerComponentEvent is recorded for the whole test. Each test builds a road and
 * one or more runners, ticks once at 0.02 s so the runners can pick a target, then runs simulated
 * time. It then checks each runner's events, its position, its backpack and the level's resource
 * counts. Most runners use ToBase, a tagged-waypoint run to points tagged "base", with extra state
 * fields laid over it.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;
using EventType = Belmera.Game.LevelObject.Components.Runner.RunnerComponentEventType;

namespace Belmera.Game.Tests
{
    // Runners start at the far end of a straight road and run to its "base" point at the origin.
    public class RunnerTests : RoadSceneTest
    {
        private readonly Resource _wood = Create<Resource>();
        /// <summary>
        /// Shared by every runner in a test, so Of filters it by target.
        /// </summary>
        private readonly List<RunnerComponentEvent> _events;

        public RunnerTests()
        {
            // Recording starts in the constructor, before anything is built, so a runner's events
            // are seen from its very first tick.
            _events = Record<RunnerComponentEvent>();
        }

        private static RunnerComponentState ToBase(params (string Name, object Value)[] fields)
        {
            // The extra fields are set after the base ones, so a test can override any of them;
            // each call builds a new state, so no two runners share one.
            return SetFields(RunnerState(RunnerStateType.TaggedWaypoint, "Go", ("_targetWaypointTags", Tags("base"))), fields);
        }

        private List<EventType> Of(RunnerComponent runner)
        {
            // Keeps dispatch order, which the First and Last checks rely on.
            return _events.Where(e => e.Target == runner).Select(e => e.EventSubtype).ToList();
        }

        private void Load(RunnerComponent runner)
        {
            // Three wood, so a delivery shows as a level count of exactly 3.
            runner.AddToBackpack(new[] { Create<ResourceValue>(("_resource", _wood), ("_count", 3f)) });
        }

        [Fact]
        public void RunnerRunsToTheTaggedPointAndDeliversItsBackpack()
        {
            var road = BuildStraightRoad(5);
            var runner = BuildRunner(new Vector3(4, 0), ToBase(("_clearBackpackOnArrival", true)));
            Load(runner);
            var delivered = new List<ResourceValue>();
            // Added after Load, so the list holds only backpack events raised while running.
            EventManager.Instance.AddEventListener<RunnerBackpackEvent>(e => delivered.AddRange(e.Resources));
            Tick(0.02f);

            // After one tick the target is already road[0], the single "base" point.
            Assert.Same(road[0], runner.TargetWaypoint);
            Run(3f);
            var events = Of(runner);
            Assert.Equal(EventType.StartRunning, events.First());
            Assert.Equal(EventType.CompleteRunning, events.Last());
            // Four for a five-point road walked from its last point to its first.
            Assert.Equal(4, events.Count(t => t == EventType.WaypointReached));
            Assert.Contains(EventType.Moved, events);
            Assert.True(runner.transform.position.x < 0.2f);
            // With _clearBackpackOnArrival the whole backpack goes to the level on arrival, in one
            // RunnerBackpackEvent carrying the wood, leaving the backpack empty.
            Assert.Equal(3f, Level.GetResourceCount(_wood));
            Assert.Same(_wood, delivered.Single().Resource);
            Assert.True(runner.BackpackIsEmpty);
        }

        /// <summary>
        /// Both runners start at x 4, behind a blocker at x 2; only bold has _runToBlocker set.
        /// </summary>
        [Fact]
        public void OnlyARunnerAllowedToRunToABlockerWaitsThereAndGoesOnOnceItLeaves()
        {
            BuildStraightRoad(5);
            var blocker = BuildBlocker(new Vector3(2, 0), 0.3f);
            var bold = BuildRunner(new Vector3(4, 0), ToBase(("_runToBlocker", true)));
            var careful = BuildRunner(new Vector3(4, 0), ToBase());
            Tick(0.02f);
            Run(2f);

            Assert.Contains(EventType.RoadBlockerReached, Of(bold));
            // Bold stops on its own side of the blocker, between 2.3 and 2.5.
            Assert.InRange(bold.transform.position.x, 2.3f, 2.5f);
            // Without _runToBlocker the base can't be reached, so careful gets no target, raises
            // only TargetWaypointNotFound and never leaves its start point.
            Assert.Null(careful.TargetWaypoint);
            Assert.All(Of(careful), t => Assert.Equal(EventType.TargetWaypointNotFound, t));
            Assert.Equal(new Vector3(4, 0), careful.transform.position);

            // Opening the blocker frees the road, and two more seconds take bold the rest of the
            // way to the base.
            blocker.CurrentStateName = "Open";
            Run(2f);
            Assert.Equal(EventType.CompleteRunning, Of(bold).Last());
            Assert.True(bold.transform.position.x < 0.2f);
        }

        [Fact]
        public void TargetLeavingTheRoadHoldsTheRunnerWithTargetNotFoundEveryTick()
        {
            var road = BuildStraightRoad(5);
            var runner = BuildRunner(new Vector3(4, 0), ToBase());
            Tick(0.02f);
            Run(0.5f);

            // Deactivating the base point mid-run takes the target off the road; clearing the list
            // keeps only what follows.
            road[0].gameObject.SetActive(false);
            _events.Clear();
            var position = runner.transform.position;
            Run(0.5f);
            // 25 is 0.5 s in 0.02 s steps: one TargetWaypointNotFound per tick, while the runner
            // stays where it was.
            Assert.Equal(Enumerable.Repeat(EventType.TargetWaypointNotFound, 25), Of(runner));
            Assert.Equal(position, runner.transform.position);
        }

        [Fact]
        public void SpeedComesFromTheFirstParameterMatchingTheNextCellTimesTheRunnerSpeedBonus()
        {
            // Points at x 0 to 5 linked in a line; point 0 is "road" and "base", the rest "road"
            // and "sand", so the next point always matches both speed parameters.
            BuildRoad(Enumerable.Range(0, 6).Select(i => new Vector3(i, 0)).ToArray(), Enumerable.Range(1, 5).Select(i => (i - 1, i)).ToArray(),
                i => i == 0 ? new[] { "road", "base" } : new[] { "road", "sand" });
            // Sand at 1 is listed before road at 3, so taking the first match gives 1, not 3.
            var runner = BuildRunner(new Vector3(5, 0), ToBase(("_speedParameters", new List<RunnerComponentStateSpeedParameter>
            {
                Create<RunnerComponentStateSpeedParameter>(("_speed", 1f), ("_tags", Tags("sand"))),
                Create<RunnerComponentStateSpeedParameter>(("_speed", 3f), ("_tags", Tags("road")))
            })));
            Tick(0.02f);
            Run(0.2f);

            Assert.Equal(1f, Speed(runner), 3);
            // The 5x bonus is for "cart" objects and doesn't count; the 2x one for "runner"
            // objects doubles the sand speed, 1 x 2 = 2.
            Level.AddBonus(Create<RunnerSpeedBonus>(("_speedModifier", 5f), ("_levelObjectTags", Tags("cart"))));
            Level.AddBonus(Create<RunnerSpeedBonus>(("_speedModifier", 2f), ("_levelObjectTags", Tags("runner"))));
            Assert.Equal(2f, Speed(runner), 3);
        }

        [Fact]
        public void IdleRunnerStaysAndARandomRunEndsAtAnOpenPointKeepingTheBackpack()
        {
            BuildStraightRoad(5);
            var runner = BuildRunner(Vector3.zero, RunnerState(RunnerStateType.Idle, "Idle"), RunnerState(RunnerStateType.Random, "Wander"));
            Load(runner);
            var backpackEvents = Record<RunnerBackpackEvent>();
            Tick(0.02f);
            Run(0.5f);

            // Over half a second the idle runner raises a single Idle event.
            Assert.Equal(new[] { EventType.Idle }, Of(runner));
            runner.LevelObject.CurrentStateName = "Wander";
            // Read right after the switch with no tick between, so the random target is chosen by
            // the state change itself.
            var target = runner.TargetWaypoint;
            Run(3f);
            Assert.Equal(EventType.CompleteRunning, Of(runner).Last());
            Assert.True(Vector3.Distance(target.Position, runner.transform.position) < 0.2f);
            // A random run ends without delivering: no backpack event, and the wood stays in the
            // backpack.
            Assert.Empty(backpackEvents);
            Assert.False(runner.BackpackIsEmpty);
        }

        [Fact]
        public void RunChainedOnCompleteRunningReachesItsOwnTarget()
        {
            BuildRoad(Enumerable.Range(0, 5).Select(i => new Vector3(i, 0)).ToArray(), Enumerable.Range(1, 4).Select(i => (i - 1, i)).ToArray(),
                i => i == 0 ? new[] { "road", "base" } : i == 4 ? new[] { "road", "market" } : new[] { "road" });
            // From x 2 the runner runs two units to the base; the transition added to its first
            // state on its own CompleteRunning then sends it four units to "market" at x 4.
            var runner = BuildRunner(new Vector3(2, 0), ToBase(),
                RunnerState(RunnerStateType.TaggedWaypoint, "ToMarket", ("_targetWaypointTags", Tags("market"))));
            ((List<LevelObjectState>)GetField(runner.LevelObject, "_states"))[0].Transitions.Add(Transition(
                Trigger<RunnerComponentTrigger>(EventType.CompleteRunning, 1, TriggerWithLevelObjectType.TriggerOwner), "ToMarket"));
            Tick(0.02f);
            Run(4f);

            Assert.Equal("ToMarket", runner.LevelObject.CurrentStateName);
            // One CompleteRunning per run.
            Assert.Equal(2, Of(runner).Count(t => t == EventType.CompleteRunning));
            Assert.True(runner.transform.position.x > 3.8f);
        }

        // Units per second the runner moves over the next 0.4 s.
        private static float Speed(RunnerComponent runner)
        {
            var start = runner.transform.position;
            Run(0.4f);
            // Straight-line distance equals the path only while the runner keeps one direction, as
            // on these straight roads; at speed 2 it covers 0.8 units, and 0.8 / 0.4 = 2.
            return Vector3.Distance(start, runner.transform.position) / 0.4f;
        }
    }
}
