/*
 * Checks that a road blocker covering a road point cuts the road there. Work sites and runners
 * past the blocker are marked blocked and the near side is not. Opening the blocker restores the
 * road and raises one Blocked and one Unblocked event for each object it cut off. The test uses
 * the shared road scene builders on a straight five-point road.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class RoadBlockerTests : RoadSceneTest
    {
        [Fact]
        public void BlockerCutsOffTheObjectsBehindItFromTheBaseUntilItLeaves()
        {
            var road = BuildStraightRoad(5);
            var farSite = BuildWorkSite("Far site", new Vector3(4, 1), new List<Task>(), new Vector3(0, -0.5f));
            var nearSite = BuildWorkSite("Near site", new Vector3(1, 1), new List<Task>(), new Vector3(0, -0.5f));
            // The runner stands at x 4, on the far side of the blocker that will be placed at x 2.
            var runner = BuildRunner(new Vector3(4, 0), RunnerState(RunnerStateType.Idle, "Idle"));
            var siteEvents = Record<WorkWaypointComponentEvent>();
            var runnerEvents = Record<RunnerWaypointComponentEvent>();
            Tick(0.02f);
            // No blocker exists yet, so nothing is blocked and no events are raised.
            Assert.Empty(siteEvents);

            var blocker = BuildBlocker(new Vector3(2, 0), 0.3f);
            Tick(0.02f);
            // The blocker at (2, 0) covers road[2]; the far site and runner at x 4 are cut off,
            // and the near site at x 1 is not.
            Assert.False(Road.WaypointIsOnRoad(road[2]));
            Assert.True(farSite.GetComponent<WorkWaypointComponent>().Blocked);
            Assert.False(nearSite.GetComponent<WorkWaypointComponent>().Blocked);
            Assert.True(runner.GetComponent<RunnerWaypointComponent>().Blocked);

            blocker.CurrentStateName = "Open";
            Assert.True(Road.WaypointIsOnRoad(road[2]));
            var expected = new[] { WaypointsComponentEventType.Blocked, WaypointsComponentEventType.Unblocked };
            // Only the far site raised events: Blocked when the blocker came and Unblocked when it
            // opened.
            Assert.Equal(expected, siteEvents.Select(e => e.EventSubtype));
            Assert.All(siteEvents, e => Assert.Same(farSite, e.Target.LevelObject));
            Assert.Equal(expected, runnerEvents.Select(e => e.EventSubtype));
        }
    }
}
