/*
 * Checks how visibility areas change whether "unit" objects within radius 2 are visible. A Hide
 * area hides what it covers while it is "On", and a Show area outweighs Hide areas. Only real
 * changes raise Visible or Invisible events. An object whose own state changes in response to
 * these events still ends up with the right visibility. BuildSeen makes a visible "unit" object in
 * the given states; BuildArea makes an area that is active only in "On".
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using UnityEngine;
using Xunit;
using static Belmera.Game.LevelObject.Components.Visibility.VisibilityComponentEventType;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class VisibilityTests : SceneTest
    {
        [Fact]
        public void AHideAreaHidesWhatItCoversUntilItGoesOff()
        {
            var hide = BuildArea(Vector3.zero, VisibilityAreaEffect.Hide);
            // The covered object is 1 from the area, inside its radius of 2; the far one, at 5, is
            // outside it.
            var covered = BuildSeen(new Vector3(1, 0));
            var far = BuildSeen(new Vector3(5, 0));
            var events = Record<VisibilityComponentEvent>();
            Tick(0.02f);
            Assert.False(covered.Visible);
            Assert.True(far.Visible);

            // Turning the area off shows the covered object at once, and exactly one Invisible and
            // then one Visible event are raised for it.
            hide.LevelObject.CurrentStateName = "Off";
            Assert.True(covered.Visible);
            Assert.Equal(new[] { (Invisible, covered), (Visible, covered) }, events.ConvertAll(e => (e.EventSubtype, e.Target)));
        }

        [Fact]
        public void AShowAreaOutweighsHideAreasAndOnlyChangesAreAnnounced()
        {
            var covered = BuildSeen(new Vector3(1, 0));
            var show = BuildArea(Vector3.zero, VisibilityAreaEffect.Show);
            // The object at (1,0) is within 2 of both the Show area and this Hide area, so it
            // stays visible and no event is raised.
            BuildArea(new Vector3(2, 0), VisibilityAreaEffect.Hide);
            var events = Record<VisibilityComponentEvent>();
            Tick(0.02f);
            Assert.True(covered.Visible);
            Assert.Empty(events);

            show.LevelObject.CurrentStateName = "Off";
            // With the show area off, another Hide area is built, and after the tick the object is
            // hidden.
            BuildArea(new Vector3(1, 1), VisibilityAreaEffect.Hide);
            Tick(0.02f);
            Assert.False(covered.Visible);

            // Back under the show area, a state switch keeps the areas that cover the object.
            show.LevelObject.CurrentStateName = "On";
            covered.LevelObject.CurrentStateName = "On";
            Assert.True(covered.Visible);
            Assert.Equal(new[] { Invisible, Visible }, events.ConvertAll(e => e.EventSubtype));
        }

        [Fact]
        public void AnObjectSwitchingStateOnTurningInvisibleOrVisibleLeavesTheAreaWhole()
        {
            // Each trigger counts one event from the thief itself: Invisible takes it from "On" to
            // "Hiding", and Visible takes it from "Surfacing" to "Up".
            var thief = BuildSeen(Vector3.zero, State("On", null, Transition(
                Trigger<VisibilityComponentTrigger>(Invisible, 1, TriggerWithLevelObjectType.TriggerOwner), "Hiding")), State("Hiding"),
                State("Surfacing", null, Transition(Trigger<VisibilityComponentTrigger>(Visible, 1, TriggerWithLevelObjectType.TriggerOwner), "Up")),
                State("Up"));
            var guard = BuildSeen(new Vector3(-1, 0));
            Tick(0.02f);
            // The area at (0.5,0) covers both the thief, 0.5 away, and the guard at (-1,0), 1.5
            // away.
            BuildArea(new Vector3(0.5f, 0), VisibilityAreaEffect.Hide);
            Tick(0.02f);

            Assert.Equal("Hiding", thief.LevelObject.CurrentStateName);
            Assert.False(thief.Visible);
            Assert.False(guard.Visible);

            // Moved out of range, the thief turns visible on entering "Surfacing", and its Visible
            // transition carries it straight on to "Up", while the guard stays hidden.
            thief.transform.position = new Vector3(5, 0);
            thief.LevelObject.CurrentStateName = "Surfacing";
            Assert.Equal("Up", thief.LevelObject.CurrentStateName);
            Assert.True(thief.Visible);
            Assert.False(guard.Visible);
        }

        // Visible in "On", or in each of the given states, the first one starting.
        private static VisibilityComponent BuildSeen(Vector3 position, params LevelObjectState[] states)
        {
            states = states.Length > 0 ? states : new[] { State("On") };
            return Build("Seen", position, gameObject =>
            {
                SetField(AddLevelObject(gameObject, states[0].Name, states), "_tags", Tags("unit"));
                AddWithStates<VisibilityComponent, VisibilityComponentState>(gameObject,
                    ComponentState<VisibilityComponentState>(VisibilityComponentStateType.Visible, states.Select(state => state.Name).ToArray()));
            }).GetComponent<VisibilityComponent>();
        }

        // In "On" it acts on "unit" objects within 2 of it.
        private static VisibilityAreaComponent BuildArea(Vector3 position, VisibilityAreaEffect effect)
        {
            return Build("Visibility area", position, gameObject =>
            {
                AddLevelObject(gameObject, "On", State("On"), State("Off"));
                AddWithStates<VisibilityAreaComponent, VisibilityAreaComponentState>(gameObject,
                    ComponentState<VisibilityAreaComponentState>(AbstractAreaComponentStateType.AllObjectsInsideArea, new[] { "On" },
                        ("_affectedObjectsTags", Tags("unit")), ("_areas", new List<Area> { Create<Area>(("_areaRadius", 2f)) }),
                        ("_visibilityAreaEffect", effect)));
            }).GetComponent<VisibilityAreaComponent>();
        }
    }
}
