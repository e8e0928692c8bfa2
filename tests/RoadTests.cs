/*
 * Holds the road scene builders shared by the road, runner and blocker tests, together with tests
 * of the road graph itself. The graph is checked through what it does. Blockers either splice into
 * a segment or replace the road point they cover, and give the road back when opened. Work spots
 * link to the nearest segment or to its end. Shortest paths keep to the given tags and to links
 * present in both directions. Lookups return the nearest point, the nearest by road, or a random
 * reachable one. Distance wraps the road's distance search with a default tag and an optional path
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.RoadBlocker;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.Road;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    // Builders shared by the road, runner, blocker, work spot, seeker and path drawer tests.
    public abstract class RoadSceneTest : SceneTest
    {
        // A blocker with one waypoint at its position while in "Blocking"; "Open" frees the road.
        protected static LevelObject.LevelObject BuildBlocker(Vector3 position, float radius)
        {
            return Build("Blocker", position, gameObject =>
            {
                AddLevelObject(gameObject, "Blocking", State("Blocking"), State("Open"));
                // The blocker's single waypoint sits at its own position with the road tag and
                // exists only in Blocking; _possibleWayTags limits it to ways tagged road.
                Add<RoadBlockerComponent>(gameObject, ("_possibleWayTags", Tags("road")), ("_states", new List<RoadBlockerComponentState>
                {
                    ComponentState<RoadBlockerComponentState>(AbstractWaypointsComponentStateType.AnyOfThem, new[] { "Blocking" },
                        ("_waypoints", new List<RoadBlockerWaypoint> { Waypoint<RoadBlockerWaypoint>(Vector3.zero, radius, "road") }))
                }));
            }).GetComponent<LevelObject.LevelObject>();
        }

        // A runner tagged "runner", in a level object state for each runner state, starting in the first.
        protected static RunnerComponent BuildRunner(Vector3 position, params RunnerComponentState[] states)
        {
            return Build("Runner", position, gameObject =>
            {
                // State names are taken from the runner states in order, so names[0] belongs to
                // the first state, and the object starts in that state.
                var names = states.SelectMany(state => state.LevelObjectStates).ToArray();
                SetField(AddLevelObject(gameObject, names[0], names.Select(name => State(name)).ToArray()), "_tags", Tags("runner"));
                // The runner's waypoint lasts through all of the runner's level object states,
                // looks for base-tagged points, and joins the road with radius 0.1.
                AddWithStates<RunnerWaypointComponent, RunnerWaypointComponentState>(gameObject,
                    ComponentState<RunnerWaypointComponentState>(AbstractWaypointsComponentStateType.AnyOfThem, names,
                        ("_basePointTagCollection", Tags("base")), ("_waypoint", Waypoint<RunnerWaypoint>(Vector3.zero, 0.1f, "road"))));
                AddWithStates<RunnerComponent, RunnerComponentState>(gameObject, states);
            }).GetComponent<RunnerComponent>();
        }

        // A runner state for the level object state of that name, at speed 2 on "road" by default.
        protected static RunnerComponentState RunnerState(RunnerStateType type, string name, params (string Name, object Value)[] fields)
        {
            // Extra fields are set on the state after it is built with its default speed
            // parameters.
            return SetFields(ComponentState<RunnerComponentState>(type, new[] { name }, ("_speedParameters", RoadSpeed())), fields);
        }

        // Road distance on the tags ("road" if none given), filling the path if one is given.
        protected static float Distance(IWaypoint from, IWaypoint to, List<IWaypoint> path = null, bool allowBlocked = false, params string[] tags)
        {
            var stack = new Stack<IWaypoint>();
            // With no tags given, the search uses the road tag only; the asserts treat
            // float.MaxValue as meaning no path was found.
            var distance = Road.GetDistanceAndFillPath(from, to, Tags(tags.Length > 0 ? tags : new[] { "road" }), ref stack, allowBlocked);
            // AddRange enumerates the stack from its top, giving the path from start to end, as
            // the tests expect.
            path?.AddRange(stack);
            return distance;
        }
    }

    public class RoadTests : RoadSceneTest
    {
        [Fact]
        public void BlockerSplicedIntoASegmentIsCrossedOnlyWhenAllowedAndLeavesTheRoadWhole()
        {
            var road = BuildStraightRoad(5);
            var events = Record<WaypointEvent>();
            // At y 0.3 the blocker is about 0.58 from road[2] and road[3], beyond its 0.1 radius,
            // so it is spliced into that segment as a new point, raising one WaypointEvent.
            var blocker = BuildBlocker(new Vector3(2.5f, 0.3f), 0.1f);
            Tick(0.02f);
            var spliced = events.Single().Target;

            var path = new List<IWaypoint>();
            // Without allowBlocked the blocker point cannot be crossed, and no other way leads
            // from road[0] to road[4].
            Assert.Equal(float.MaxValue, Distance(road[0], road[4]));
            Assert.True(Distance(road[0], road[4], path, true) < float.MaxValue);
            Assert.Equal(new[] { road[0], road[1], road[2], spliced, road[3], road[4] }, path);

            // Moved along its segment, it stays spliced there and nothing is rebuilt.
            blocker.transform.position = new Vector3(2.6f, 0.3f);
            // Still between road[2] and road[3], so its links stay and no new event is raised.
            Road.UpdateWaypoint(spliced);
            Assert.Single(events);
            Assert.Equal(new IWaypoint[] { road[2], road[3] }, spliced.Neighbors.OrderBy(p => p.Position.x));

            blocker.CurrentStateName = "Open";
            path.Clear();
            // Opening removes the spliced point: the distance is the straight 4 again and the path
            // holds all five points.
            Assert.Equal(4f, Distance(road[0], road[4], path), 3);
            Assert.Equal(road, path);
            Assert.Equal(WaypointEventType.WaypointRemoved, events.Last().EventSubtype);
        }

        [Fact]
        public void MergedPointIsReplacedWhileCoveredAndRestoredWithItsLinks()
        {
            var road = BuildStraightRoad(5);
            // With radius 0.3 at 0.1 from road[2], the blocker covers that point and takes its
            // place and its links to road[1] and road[3].
            var blocker = BuildBlocker(new Vector3(2, 0.1f), 0.3f);
            Tick(0.02f);
            var merged = Road.GetNearestWaypoint(new Vector3(2, 0));

            Assert.True(merged.Blocker);
            Assert.False(Road.WaypointIsOnRoad(road[2]));
            Assert.Equal(new IWaypoint[] { road[1], road[3] }, merged.Neighbors.OrderBy(p => p.Position.x));
            Assert.DoesNotContain(road[2], road[1].Neighbors.Concat(road[3].Neighbors));

            // Moved within the merged point's radius, it keeps standing in for it.
            blocker.transform.position = new Vector3(2.05f, 0.1f);
            Road.UpdateWaypoint(merged);
            Assert.False(Road.WaypointIsOnRoad(road[2]));
            Assert.Equal(new IWaypoint[] { road[1], road[3] }, merged.Neighbors.OrderBy(p => p.Position.x));

            blocker.CurrentStateName = "Open";
            // Opening brings back road[2] with its old links, so the distance is 4 again.
            Assert.True(Road.WaypointIsOnRoad(road[2]));
            Assert.DoesNotContain(merged, road[1].Neighbors.Concat(road[3].Neighbors));
            Assert.Equal(4f, Distance(road[0], road[4]), 3);
        }

        [Fact]
        public void NonReplacingPointBranchesOffTheNearestSegmentOrLinksToItsEnd()
        {
            var road = BuildStraightRoad(5);
            // The two spot offsets from the site at (2.5, 1) give one spot over the middle of
            // segment 2–3 and one past road[4], the end of the road.
            var site = BuildWorkSite("Site", new Vector3(2.5f, 1), new List<Task>(), new Vector3(0, -0.5f), new Vector3(3, -0.5f));
            Tick(0.02f);
            var spots = site.GetComponent<WorkWaypointComponent>().Waypoints.ToArray();

            // The first spot branches off segment 2–3 and links to both of its ends, while road[2]
            // and road[3] stay linked to each other.
            Assert.Equal(new IWaypoint[] { road[2], road[3] }, spots[0].Neighbors.OrderBy(p => p.Position.x));
            // The second spot lies past the last point, so it links to road[4] alone.
            Assert.Equal(new IWaypoint[] { road[4] }, spots[1].Neighbors);
            Assert.Contains(road[3], road[2].Neighbors);

            // Disabling the site unlinks its spots from the road.
            site.gameObject.SetActive(false);
            Assert.DoesNotContain(spots[0], road[2].Neighbors.Concat(road[3].Neighbors));
        }

        [Fact]
        public void ShortestPathKeepsToTheTagsAndToLinksPresentBothWays()
        {
            // A short way through grass (1), a long one on road (3, 4), and point 5 linked one way.
            var road = BuildRoad(new[] { new Vector3(0, 0), new Vector3(1, 0), new Vector3(2, 0), new Vector3(0, 1), new Vector3(2, 1), new Vector3(0, -1) },
                new[] { (0, 1), (1, 2), (0, 3), (3, 4), (4, 2) }, i => i == 1 ? new[] { "grass" } : new[] { "road" });
            // Only road[0] lists road[5] and not the other way round, so the search does not
            // follow that link.
            road[0].AddNeighbors(new IWaypoint[] { road[5] });
            var path = new List<IWaypoint>();

            // On road tags alone the path is 0 → 3 → 4 → 2, which is 1 + 2 + 1 = 4.
            Assert.Equal(4f, Distance(road[0], road[2], path), 3);
            Assert.Equal(new[] { road[0], road[3], road[4], road[2] }, path);
            path.Clear();
            // With grass allowed, the path 0 → 1 → 2 has length 2.
            Assert.Equal(2f, Distance(road[0], road[2], path, false, "road", "grass"), 3);
            Assert.Equal(new[] { road[0], road[1], road[2] }, path);
            // The one-way link leaves road[5] unreachable.
            Assert.Equal(float.MaxValue, Distance(road[0], road[5]));
        }

        [Fact]
        public void MovedPointStaysOnTheRoadFoundByItsTagAndAPointIsNoDistanceFromItself()
        {
            var road = BuildStraightRoad(5);
            var runner = BuildRunner(new Vector3(4, 0), RunnerState(RunnerStateType.TaggedWaypoint, "Go", ("_targetWaypointTags", Tags("base"))));
            Tick(0.02f);
            // Giving the runner's waypoint the cart tag lets the lookup below find it by that tag.
            SetField(runner.Waypoint, "_tags", Tags("road", "cart"));
            Run(0.5f);

            // At the default speed of 2, half a second moves the runner about one unit, from x 4
            // to near x 3.
            Assert.InRange(runner.transform.position.x, 2.5f, 3.5f);
            Assert.True(Road.WaypointIsOnRoad(runner.Waypoint));
            // The moving point stays linked into the graph, so a search from road[0] for a
            // cart-tagged point reaches it.
            Assert.Same(runner.Waypoint, Road.GetWaypointContainingTags(road[0], Tags("road"), Tags("cart")));
            var path = new List<IWaypoint>();
            // When start and end are the same point, the distance is 0 and the path holds only
            // that point.
            Assert.Equal(0f, Distance(road[1], road[1], path));
            Assert.Equal(new IWaypoint[] { road[1] }, path);
        }

        [Fact]
        public async System.Threading.Tasks.Task APointWithNoRoadToJoinIsUpdatedAndGivesNoRandomTarget()
        {
            BuildBlocker(Vector3.zero, 0.1f);
            Tick(0.02f);
            // The blocker at the origin has no road to join, and its point is the nearest
            // waypoint.
            var point = Road.GetNearestWaypoint(Vector3.zero);

            Road.UpdateWaypoint(point);
            Assert.True(Road.WaypointIsOnRoad(point));
            // Runs on another thread with a 5-second limit, so a search that never ends makes
            // WaitAsync throw instead of hanging the test; a point with no road gives no random
            // target.
            Assert.Null(await System.Threading.Tasks.Task.Run(() => Road.GetRandomWaypoint(point, Tags("road"))).WaitAsync(System.TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void LookupsFindTheNearestTaggedPointThePathNearestAndRandomOpenReachableOnes()
        {
            // Shop 2 is nearest by road, shop 4 in a straight line, and shop 5 is cut off.
            var road = BuildRoad(new[] { new Vector3(0, 0), new Vector3(1, 0), new Vector3(2, 0), new Vector3(1, 1), new Vector3(0, 0.5f), new Vector3(5, 5) },
                new[] { (0, 1), (1, 2), (1, 3), (3, 4) }, i => i == 2 || i >= 4 ? new[] { "road", "shop" } : new[] { "road" });

            // In a straight line from (0.3, 0), road[4] at (0, 0.5) is about 0.58 away, nearer
            // than any other shop point.
            Assert.Same(road[4], Road.GetNearestWaypoint(new Vector3(0.3f, 0), Tags("shop")));
            // By road from road[0], road[2] is 2 away and road[4] about 1 + 1 + 1.12 = 3.12, so
            // road[2] is returned.
            Assert.Same(road[2], Road.GetWaypointContainingTags(road[0], Tags("road"), Tags("shop")));

            // A blocker cuts 3 and 4 off: a runner's random picks are the open points left.
            BuildBlocker(new Vector3(1, 0.5f), 0.1f);
            var runner = BuildRunner(Vector3.zero, RunnerState(RunnerStateType.Idle, "Idle"));
            Tick(0.02f);
            // Twenty random picks from the runner's point, with repeats removed, are expected to
            // be exactly the three open road points.
            var picks = Enumerable.Range(0, 20).Select(_ => Road.GetRandomWaypoint(runner.Waypoint, Tags("road"))).Distinct();
            Assert.Equal(new IWaypoint[] { road[0], road[1], road[2] }, picks.OrderBy(p => p.Position.x));
        }
    }
}
