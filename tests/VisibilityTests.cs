using System.Collections.Generic;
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
            var covered = BuildSeen(new Vector3(1, 0));
            var far = BuildSeen(new Vector3(5, 0));
            var events = Record<VisibilityComponentEvent>();
            Tick(0.02f);
            Assert.False(covered.Visible);
            Assert.True(far.Visible);

            hide.LevelObject.CurrentStateName = "Off";
            Assert.True(covered.Visible);
            Assert.Equal(new[] { (Invisible, covered), (Visible, covered) }, events.ConvertAll(e => (e.EventSubtype, e.Target)));
        }

        [Fact]
        public void AShowAreaOutweighsHideAreasAndOnlyChangesAreAnnounced()
        {
            var covered = BuildSeen(new Vector3(1, 0));
            var show = BuildArea(Vector3.zero, VisibilityAreaEffect.Show);
            BuildArea(new Vector3(2, 0), VisibilityAreaEffect.Hide);
            var events = Record<VisibilityComponentEvent>();
            Tick(0.02f);
            Assert.True(covered.Visible);
            Assert.Empty(events);

            show.LevelObject.CurrentStateName = "Off";
            BuildArea(new Vector3(1, 1), VisibilityAreaEffect.Hide);
            Tick(0.02f);
            Assert.False(covered.Visible);
            Assert.Equal(new[] { Invisible }, events.ConvertAll(e => e.EventSubtype));
        }

        private static VisibilityComponent BuildSeen(Vector3 position)
        {
            return Build("Seen", position, gameObject =>
            {
                SetField(AddLevelObject(gameObject, "On", State("On")), "_tags", Tags("unit"));
                AddWithStates<VisibilityComponent, VisibilityComponentState>(gameObject,
                    ComponentState<VisibilityComponentState>(VisibilityComponentStateType.Visible, new[] { "On" }));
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
