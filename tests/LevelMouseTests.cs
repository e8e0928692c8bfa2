/*
 * Checks how mouse presses on the level are routed: a left press becomes one MouseDown event for
 * the highest-priority level object whose collider is under the pointer. When no object is there,
 * the background takes the press, and nothing is raised outside the background's collider or for
 * other buttons. The constructor builds the background and stretches its collider over a 20-by-20
 * square centred on the origin, so every test presses inside or outside known bounds.
 */
using Belmera.Game.Level;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class LevelMouseTests : SceneTest
    {
        private readonly Background _background;

        public LevelMouseTests()
        {
            _background = Build("Background", Vector3.zero, gameObject => gameObject.AddComponent<Background>()).GetComponent<Background>();
            // The collider the background adds on enable, stretched over the level.
            _background.GetComponent<PolygonCollider2D>().points = new[]
            {
                new Vector2(-10, -10), new Vector2(10, -10), new Vector2(10, 10), new Vector2(-10, 10)
            };
        }

        [Fact]
        public void PressGoesToTheHighestPriorityHandlerUnderThePointer()
        {
            // Both objects sit at (2, 0) under the press; the Tower's priority 3 beats the House's
            // 1.
            var tower = Clickable("Tower", 3);
            Clickable("House", 1);
            var events = Record<LevelMouseEvent>();

            PressMouseButton(0, new Vector3(2, 0));
            Tick(0.02f);

            Assert.Equal(LevelMouseEventType.MouseDown, Assert.Single(events).EventSubtype);
            Assert.Same(tower, events[0].Target);
        }

        [Fact]
        public void BackgroundTakesPressesNothingElseHoldsAndNoneGoOutside()
        {
            Clickable("House", 1);
            var events = Record<LevelMouseEvent>();

            // Inside the background square but away from the House, so only the background takes
            // this press.
            PressMouseButton(0, new Vector3(5, 5));
            Tick(0.02f);
            // x 20 lies outside the background's square from -10 to 10, so this press raises no
            // event.
            PressMouseButton(0, new Vector3(20, 0));
            Tick(0.02f);
            // Only the left button presses.
            PressMouseButton(1, new Vector3(2, 0));
            Tick(0.02f);

            Assert.Same(_background, Assert.Single(events).Target);
        }

        /// <summary>
        /// A level object at (2, 0) with the priority, hit through a collider on a child.
        /// </summary>
        private static LevelObject.LevelObject Clickable(string name, int priority)
        {
            return Build(name, new Vector3(2, 0), gameObject =>
            {
                // The priority decides which handler under the pointer gets the press.
                SetField(AddLevelObject(gameObject, "Built", State("Built")), "_mouseHandlerPriority", priority);
                var shape = new GameObject(name + " shape");
                shape.transform.SetParent(gameObject.transform, false);
                // The collider sits on a child object, so a hit on it has to be traced up to the
                // level object that owns it.
                shape.AddComponent<PolygonCollider2D>();
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
