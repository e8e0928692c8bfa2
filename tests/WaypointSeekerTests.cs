/*
 * Checks how a seeker object reports tagged road points near a point fixed to its own frame. Each
 * test builds points as one-vertex roads and a seeker whose seeking-point offset turns with its z
 * rotation. It then records the events raised and advances the scene with ticks. The tests cover
 * points built before and after the seeker, leaving the seeking state, a found event driving a
 * state change, and the radius boundary.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.WaypointSeekingArea;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class WaypointSeekerTests : RoadSceneTest
    {
        // Seeks "water" points within radius 1 of the seeking point while in "Seeking".
        private static WaypointSeekerComponent BuildSeeker(Vector3 position, float angle, Vector3 seekingPoint)
        {
            return Build("Seeker", position, gameObject =>
            {
                gameObject.transform.rotation = Quaternion.Euler(0, 0, angle);
                // The object starts in "Seeking", so the seeking component state is active from
                // the start; switching to "Done" later turns it off.
                AddLevelObject(gameObject, "Seeking", State("Seeking"), State("Done"));
                AddWithStates<WaypointSeekerComponent, WaypointSeekerComponentState>(gameObject,
                    ComponentState<WaypointSeekerComponentState>(WaypointSeekerComponentStateType.Seeking, new[] { "Seeking" },
                        ("_targetTags", Tags("water")), ("_seekingRadius", 1f), ("_seekingPoint", seekingPoint)));
            }).GetComponent<WaypointSeekerComponent>();
        }

        private static void BuildPoint(float x, float y, string tag)
        {
            // A single vertex with no edges gives a lone point that carries only the given tag.
            BuildRoad(new[] { new Vector3(x, y) }, new (int, int)[0], _ => new[] { tag });
        }

        [Fact]
        public void SeekerFindsATaggedPointInItsRadiusAlsoWhenItIsAddedLater()
        {
            // Offset (1, 0) at angle 0 puts the seeking point at (1, 2).
            var seeker = BuildSeeker(new Vector3(0, 2), 0, new Vector3(1, 0));
            var found = Record<WaypointSeekerComponentEvent>();
            Tick(0.02f);
            BuildPoint(1, 1.5f, "road");
            BuildPoint(3, 2, "water");
            // The road point is in range but has the wrong tag, and the water point at (3, 2) is 2
            // away, beyond radius 1.
            Assert.Empty(found);

            // This point is about 0.71 from (1, 2), so exactly one event fires, even though the
            // point was added after the seeker's first tick.
            BuildPoint(1.5f, 2.5f, "water");
            Assert.Same(seeker, found.Single().Target);

            seeker.LevelObject.CurrentStateName = "Done";
            // The distance is zero, yet no event is expected, since the seeking state is inactive
            // in "Done".
            BuildPoint(1, 2, "water");
            Assert.Single(found);
        }

        [Fact]
        public void SeekerFindingItsPointAtLoadSwitchesStateAtOnce()
        {
            BuildPoint(1, 2, "water");
            var seeker = BuildSeeker(new Vector3(0, 2), 0, new Vector3(1, 0));
            ((List<LevelObjectState>)GetField(seeker.LevelObject, "_states"))[0].Transitions.Add(Transition(Trigger<WaypointSeekerComponentTrigger>(
                WaypointSeekerComponentEventType.WaypointFound, 1, TriggerWithLevelObjectType.TriggerOwner), "Done"));
            var changes = Record<LevelObjectEvent>();
            // The point exists before the seeker, so the first tick both finds it and runs the
            // transition added to the first listed state.
            Tick(0.02f);

            Assert.Equal("Done", seeker.LevelObject.CurrentStateName);
            Assert.Single(changes, e => e.Target == seeker.LevelObject);
        }

        [Fact]
        public void SeekingPointTurnsWithTheObjectAndAPointOnTheRadiusIsNotFound()
        {
            BuildPoint(0, 3.5f, "water");
            // Turning 90 degrees maps offset (1, 0) to (0, 1), so this seeker looks at (0, 3), 0.5
            // from the point.
            var turned = BuildSeeker(new Vector3(0, 2), 90, new Vector3(1, 0));
            // This seeker looks at (0, 2.5), exactly 1 from the point, so a point lying on the
            // radius must not count.
            BuildSeeker(new Vector3(0, 2), 0, new Vector3(0, 0.5f));
            var found = Record<WaypointSeekerComponentEvent>();
            Tick(0.02f);

            Assert.Equal(new[] { turned }, found.Select(e => e.Target));
        }
    }
}
