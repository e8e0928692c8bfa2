/*
 * Tests a drawer that, when the work site at the end of a straight road is pressed, shows pooled
 * icons: free icons on the road before a blocker, five blocked icons and a cross at the site, all
 * hidden again by about 1.5 s after the press. The constructor builds the road, site and drawer.
 * Each test lets one 0.02 s frame pass, presses through Press and reads the active icons through
 * Shown. Icons are found among the drawer's children, so the tests rely on the drawer keeping its
 * instances under itself.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using Belmera.Game.TaskManagement;
using Belmera.Game.UI;
using Belmera.Utils.Cache;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class BlockedPathDrawerTests : RoadSceneTest
    {
        private readonly GameObject _free, _blocked, _cross, _drawer;
        private readonly LevelObject.LevelObject _site;

        // A road from the base at the origin to a clickable work site over point 4, and a drawer.
        public BlockedPathDrawerTests()
        {
            (_free, _blocked, _cross) = (Prefab(), Prefab(), Prefab());
            BuildStraightRoad(5);
            // The cross is expected at (4, 0.5), which is this position (4, 1) plus the offset (0,
            // -0.5).
            _site = BuildWorkSite("Site", new Vector3(4, 1), new List<Task>(), new Vector3(0, -0.5f));
            // Gives the site a collider so the pointer press made in Press can land on it.
            _site.gameObject.AddComponent<PolygonCollider2D>();
            // The drawer's private fields are set by name, so renaming them there breaks this
            // setup.
            _drawer = Build("Drawer", Vector3.zero, gameObject => Add<BlockedPathDrawer>(gameObject,
                ("_blockedIcon", _blocked), ("_crossIcon", _cross), ("_freeIcon", _free)));
        }

        /// <summary>
        /// Each prefab starts inactive and carries CachablePrefab, whose Prefab reference lets
        /// Shown tell the three icon kinds apart.
        /// </summary>
        private static GameObject Prefab()
        {
            var gameObject = new GameObject("Icon");
            gameObject.SetActive(false);
            gameObject.AddComponent<CachablePrefab>();
            return gameObject;
        }

        /// <summary>
        /// Passing true includes inactive children, so hidden pooled instances are still counted.
        /// </summary>
        private CachablePrefab[] Icons => _drawer.GetComponentsInChildren<CachablePrefab>(true);

        // Positions of the drawer's shown icons, of one prefab if given.
        private List<Vector3> Shown(GameObject prefab = null)
        {
            // With no prefab given every active icon counts; otherwise only instances whose source
            // prefab matches.
            return Icons.Where(icon => icon.gameObject.activeSelf && (prefab == null || icon.Prefab.gameObject == prefab))
                .Select(icon => icon.transform.position).ToList();
        }

        /// <summary>
        /// The 0.02 s tick lets the press be handled, then runSeconds more pass; with 0 only that
        /// single frame passes.
        /// </summary>
        private void Press(float runSeconds = 0.5f)
        {
            PressMouseButton(0, _site.transform.position);
            Tick(0.02f);
            Run(runSeconds);
        }

        [Fact]
        public void PressOnABlockedSiteShowsThePathUpToTheBlockerAndACrossThenHidesThem()
        {
            // A blocker of radius 0.3 at x = 2 on the road from 0 to 4; the expected free icons
            // stop at 1.5, the last 0.5 step short of it.
            BuildBlocker(new Vector3(2, 0), 0.3f);
            Tick(0.02f);
            Press();

            Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f }, Shown(_free).Select(p => p.x));
            Assert.Equal(5, Shown(_blocked).Count);
            Assert.Equal(new[] { new Vector3(4, 0.5f) }, Shown(_cross));
            // By 1.5 s after the press every icon is hidden again.
            Run(1f);
            Assert.Empty(Shown());
        }

        [Fact]
        public void NewPressFreesTheIconsAtOnceAndDrawsAgainWithTheSameInstances()
        {
            BuildBlocker(new Vector3(2, 0), 0.3f);
            Tick(0.02f);
            Press();
            var instances = Icons.Length;

            // Right after a new press only one icon is shown, so the earlier icons were freed at
            // once rather than waiting out their time.
            Press(0);
            Assert.Single(Shown());
            Run(0.5f);
            // 10 is the full first drawing again: 4 free, 5 blocked and 1 cross.
            Assert.Equal(10, Shown().Count);
            // The instance count is unchanged, so the second drawing reused the pooled icons.
            Assert.Equal(instances, Icons.Length);
        }

        [Fact]
        public void PressOnAnOpenOrAHiddenSiteDrawsNothing()
        {
            // A fog area hides the site while the fog is "On".
            _site.gameObject.SetActive(false);
            // The "site" tag is what the fog's affected-objects tags match.
            SetField(_site, "_tags", Tags("site"));
            AddWithStates<VisibilityComponent, VisibilityComponentState>(_site.gameObject,
                ComponentState<VisibilityComponentState>(VisibilityComponentStateType.Visible, new[] { "Built" }));
            _site.gameObject.SetActive(true);
            // The fog sits on the site with an area of radius 1, so the site is inside it.
            var fog = Build("Fog", _site.transform.position, gameObject =>
            {
                AddLevelObject(gameObject, "Off", State("Off"), State("On"));
                AddWithStates<VisibilityAreaComponent, VisibilityAreaComponentState>(gameObject,
                    ComponentState<VisibilityAreaComponentState>(AbstractAreaComponentStateType.AllObjectsInsideArea, new[] { "On" },
                        ("_visibilityAreaEffect", VisibilityAreaEffect.Hide), ("_affectedObjectsTags", Tags("site")),
                        ("_areas", new List<Area> { Create<Area>(("_areaRadius", 1f)) })));
            }).GetComponent<LevelObject.LevelObject>();
            Tick(0.02f);
            // No blocker yet, so the path is open and nothing is drawn.
            Press();
            Assert.Empty(Shown());

            BuildBlocker(new Vector3(2, 0), 0.3f);
            // Now blocked, but the fog in "On" hides the site, so still nothing is drawn.
            fog.CurrentStateName = "On";
            Press();
            Assert.Empty(Shown());

            fog.CurrentStateName = "Off";
            // With the fog off the blocked site is visible again and its cross is shown.
            Press();
            Assert.Single(Shown(_cross));
        }
    }
}
