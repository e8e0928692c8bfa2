/*
 * Tests how a work site picks the free spot a runner can reach over the shortest road distance.
 * Each test lays a straight road, places a site whose spots are offsets from its position, adds
 * idle runners and ticks once before querying. The queries check that occupied spots are skipped,
 * that float.MaxValue comes back when no spot is free, and that a blocker hides a spot unless the
 * caller permits blocked routes.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class WorkWaypointTests : RoadSceneTest
    {
        private static LevelObject.LevelObject IdleRunner(Vector3 position)
        {
            return BuildRunner(position, RunnerState(RunnerStateType.Idle, "Idle")).LevelObject;
        }

        [Fact]
        public void NearestFreeSpotByRoadIsChosenAndOccupiedSpotsAreSkipped()
        {
            BuildStraightRoad(5);
            // The first spot stands over point 4, the second over point 2.
            var site = BuildWorkSite("Site", new Vector3(3, 1), new List<Task>(), new Vector3(1, -0.5f), new Vector3(-1, -0.5f));
            var runner = IdleRunner(Vector3.zero);
            Tick(0.02f);
            var component = site.GetComponent<WorkWaypointComponent>();
            var spots = component.Waypoints.ToArray();

            // Spot 1 at (2, 0.5) is road distance 2 from the origin plus 0.5 off the road, giving
            // 2.5; spot 0 at (4, 0.5) gives 4.5.
            Assert.Equal((spots[1], 2.5f), Round(component.GetNearestFreeWaypointWithDistance(runner)));
            spots[1].Occupied = true;
            Assert.Equal((spots[0], 4.5f), Round(component.GetNearestFreeWaypointWithDistance(runner)));
            spots[0].Occupied = true;
            // With both spots taken, the result is a null spot paired with float.MaxValue, not a
            // null tuple.
            Assert.Equal((null, float.MaxValue), Round(component.GetNearestFreeWaypointWithDistance(runner)));
        }

        [Fact]
        public void BlockedSiteGivesNothingUnlessAllowedAndABlockedRunnerNothingAtAll()
        {
            BuildStraightRoad(5);
            // The only spot sits at (4, 0.5), over point 4.
            var site = BuildWorkSite("Site", new Vector3(4, 1), new List<Task>(), new Vector3(0, -0.5f));
            var runner = IdleRunner(Vector3.zero);
            var cutOffRunner = IdleRunner(new Vector3(4, 0));
            // The blocker at (2, 0) lies on the road between the first runner and the spot.
            BuildBlocker(new Vector3(2, 0), 0.3f);
            Tick(0.02f);
            var component = site.GetComponent<WorkWaypointComponent>();

            // By default, a route through the blocker gives a null result.
            Assert.Null(component.GetNearestFreeWaypointWithDistance(runner));
            var throughBlocker = component.GetNearestFreeWaypointWithDistance(runner, true);
            Assert.Same(component.Waypoints.Single(), throughBlocker.Item1);
            // With blocked routes allowed, the distance is huge yet well below float.MaxValue, so
            // it stays distinct from the no-spot value.
            Assert.InRange(throughBlocker.Item2, 1e30f, float.MaxValue / 2);
            // The runner at (4, 0) gets no result even with blocked routes allowed.
            Assert.Null(component.GetNearestFreeWaypointWithDistance(cutOffRunner, true));
        }

        // The spot and its distance, rounded so float sums compare exactly.
        private static (WorkWaypoint, float) Round(System.Tuple<WorkWaypoint, float> result)
        {
            // Values of 1e6 and above, such as float.MaxValue, pass unchanged; smaller ones are
            // rounded to three places so sums like 2.5 match exactly.
            return (result.Item1, result.Item2 < 1e6f ? (float)System.Math.Round(result.Item2, 3) : result.Item2);
        }
    }
}
