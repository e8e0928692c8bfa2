/*
 * Checks how a units base counts runners idling on its road point. A runner counts when it is idle
 * within reach of the base, can be filtered by tags, and raises UnitArrived. Leaving raises
 * UnitLeft only for a runner that was counted. BuildBase gives the base a "road" point of radius
 * 0.5; BuildRunner gives each runner its own road point of a chosen radius, idle in "Idle" and
 * running to "base" in "Leave".
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.LevelObject.Components.UnitsBase;
using Belmera.Game.LevelObject.Components.UnitsBase.Waypoint;
using UnityEngine;
using Xunit;
using static Belmera.Game.LevelObject.Components.Common.Waypoints.AbstractWaypointsComponentStateType;
using static Belmera.Game.LevelObject.Components.UnitsBase.UnitsBaseComponentEventType;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class UnitsBaseTests : SceneTest
    {
        [Fact]
        public void RunnersIdlingOnTheBaseAreCountedUntilTheyRunOff()
        {
            BuildStraightRoad(3);
            var home = BuildBase(new Vector3(2, 0));
            // Two runners stand on the base at (2,0); the third, at the road's start, is 2 away
            // and out of reach.
            var nightWorker = BuildRunner(new Vector3(2, 0), 0.1f, "worker", "night");
            BuildRunner(new Vector3(2, 0), 0.1f, "worker");
            var away = BuildRunner(Vector3.zero, 0.1f, "worker");
            var events = Record<UnitsBaseComponentEvent>();
            Tick(0.02f);

            // Null and empty tags both count every unit on the base, while ("worker","night")
            // counts only the night worker.
            Assert.Equal(2, home.GetUnitsOnBaseCount(null));
            Assert.Equal(2, home.GetUnitsOnBaseCount(Tags()));
            Assert.Equal(1, home.GetUnitsOnBaseCount(Tags("worker", "night")));

            // Only a runner that was on the base is announced as leaving it.
            away.CurrentStateName = "Leave";
            nightWorker.CurrentStateName = "Leave";
            // Sending the away runner off changes nothing, but the night worker's departure drops
            // the count to 1 and raises the single UnitLeft.
            Assert.Equal(1, home.GetUnitsOnBaseCount(null));
            Assert.Equal(new[] { UnitArrived, UnitArrived, UnitLeft }, events.ConvertAll(e => e.EventSubtype));
        }

        [Fact]
        public void AnIdleRunnerCountsOnlyWithinTheSumOfBothRadii()
        {
            // The base radius of 0.5 plus the runner radius of 0.5 gives a reach of 1, so the
            // runner at distance 1 counts and the one at 1.1 does not.
            var home = BuildBase(Vector3.zero);
            BuildRunner(new Vector3(1, 0), 0.5f);
            BuildRunner(new Vector3(0, 1.1f), 0.5f);
            Tick(0.02f);

            Assert.Equal(1, home.GetUnitsOnBaseCount(null));
        }

        // A base whose road point has radius 0.5.
        private static UnitsBaseComponent BuildBase(Vector3 position)
        {
            return Build("Base", position, gameObject =>
            {
                AddLevelObject(gameObject, "Open", State("Open"));
                AddWithStates<UnitsBaseWaypointComponent, UnitsBaseWaypointComponentState>(gameObject,
                    ComponentState<UnitsBaseWaypointComponentState>(AnyOfThem, new[] { "Open" },
                        ("_waypoint", Waypoint<UnitsBaseWaypoint>(Vector3.zero, 0.5f, "road")), ("_possibleWayTags", Tags("road"))));
                AddWithStates<UnitsBaseComponent, UnitsBaseComponentState>(gameObject,
                    ComponentState<UnitsBaseComponentState>(UnitsBaseStateType.Receiving, new[] { "Open" }));
            }).GetComponent<UnitsBaseComponent>();
        }

        // A runner idle in "Idle"; in "Leave" it runs to the "base" road point.
        private static LevelObject.LevelObject BuildRunner(Vector3 position, float radius, params string[] tags)
        {
            return Build("Runner", position, gameObject =>
            {
                // These tags go on the level object and are what GetUnitsOnBaseCount filters by.
                SetField(AddLevelObject(gameObject, "Idle", State("Idle"), State("Leave")), "_tags", Tags(tags));
                AddWithStates<RunnerWaypointComponent, RunnerWaypointComponentState>(gameObject,
                    ComponentState<RunnerWaypointComponentState>(AnyOfThem, new[] { "Idle", "Leave" },
                        ("_basePointTagCollection", Tags("base")), ("_waypoint", Waypoint<RunnerWaypoint>(Vector3.zero, radius, "road"))));
                AddWithStates<RunnerComponent, RunnerComponentState>(gameObject,
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }, ("_speedParameters", RoadSpeed())),
                    ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Leave" }, ("_speedParameters", RoadSpeed()),
                        ("_targetWaypointTags", Tags("base"))));
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
