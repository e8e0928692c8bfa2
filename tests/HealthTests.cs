/*
 * Tests a health component that, in the owner's states listing it, loses health to clicks and to
 * Modify, clamped between 0 and the state's maximum, and refills to that maximum when a state
 * activates it. BuildTarget makes a clickable square with a mouse handler priority. Click presses
 * at a point and lets one 0.02 s frame pass so the press is handled, after which health triggers
 * may switch the owner's state. The tests check clamping, refills on state change, and that one
 * press hurts only the top-priority object under it.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Utils;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class HealthTests : SceneTest
    {
        [Fact]
        public void ClicksLowerHealthUntilTheHealthTriggerSwitchesTheState()
        {
            var atMostFour = Create<ValueComparer>(("_comparerType", ValueComparerType.LessOrEqual), ("_value", 4f));
            var trigger = Trigger<HealthComponentTrigger>(HealthComponentEventType.HealthChanged, 1,
                TriggerWithLevelObjectType.TriggerOwner, ("_healthValue", atMostFour));
            var health = BuildTarget(new Vector3(2, 2), 1, Transition(trigger, "Gone"));
            Tick(0.02f);

            // (2.3, 1.8) lies within the square around (2, 2); 10 - 3 = 7 is above 4, so the state
            // stays.
            Click(new Vector3(2.3f, 1.8f));
            Assert.Equal(7f, health.CurrentHealth);
            Assert.Equal("Alive", health.LevelObject.CurrentStateName);
            // 7 - 3 = 4 meets the at-most-four comparer, so the trigger switches to "Gone".
            Click(new Vector3(2, 2));
            Assert.Equal(4f, health.CurrentHealth);
            Assert.Equal("Gone", health.LevelObject.CurrentStateName);
        }

        [Fact]
        public void ModifyStaysWithinZeroAndTheMaximumAndEachActivationRefills()
        {
            var health = BuildTarget(Vector3.zero);
            Tick(0.02f);
            var events = Record<HealthComponentEvent>();

            // 10 - 15 clamps to 0 rather than -5.
            health.Modify(-15f);
            Assert.Equal(0f, health.CurrentHealth);
            // 0 + 20 clamps to the maximum 10.
            health.Modify(20f);
            Assert.Equal(10f, health.CurrentHealth);
            // Entering "Armored" refills to its own maximum of 20.
            health.LevelObject.CurrentStateName = "Armored";
            Assert.Equal(20f, health.CurrentHealth);

            // Without a state Modify changes and announces nothing.
            health.LevelObject.CurrentStateName = "Gone";
            health.Modify(-5f);
            Assert.Equal(20f, health.CurrentHealth);
            Assert.Equal(3, events.Count);
        }

        [Fact]
        public void APressHurtsOnlyTheTopPriorityObjectUnderThePointerOnce()
        {
            // The squares around x = 0 and x = 0.5 overlap between x 0 and 0.5.
            var low = BuildTarget(Vector3.zero, 1);
            var high = BuildTarget(new Vector3(0.5f, 0), 2);
            Tick(0.02f);
            // Leaving and re-entering the state must not leave a second click listener behind.
            high.LevelObject.CurrentStateName = "Gone";
            high.LevelObject.CurrentStateName = "Alive";

            // Both targets are under (0.25, 0); only the priority-2 one takes 3, and only once.
            Click(new Vector3(0.25f, 0));
            Assert.Equal(new[] { 10f, 7f }, new[] { low.CurrentHealth, high.CurrentHealth });
            // Only the low target is under (-0.25, 0), so it drops to 7.
            Click(new Vector3(-0.25f, 0));
            // Nothing is at (3, 3), so no health changes.
            Click(new Vector3(3, 3));
            Assert.Equal(new[] { 7f, 7f }, new[] { low.CurrentHealth, high.CurrentHealth });
        }

        // A unit square to click: "Alive" has 10 health and 3 click damage, "Armored" 20 and 1, "Gone" none.
        private static HealthComponent BuildTarget(Vector3 position, int priority = 1, params TriggeredStateTransition[] aliveTransitions)
        {
            return Build("Target", position, gameObject =>
            {
                SetField(AddLevelObject(gameObject, "Alive", State("Alive", null, aliveTransitions), State("Armored"), State("Gone")),
                    "_mouseHandlerPriority", priority);
                gameObject.AddComponent<PolygonCollider2D>();
                AddWithStates<HealthComponent, HealthComponentState>(gameObject,
                    ComponentState<HealthComponentState>(HealthComponentStateType.DamagedByClick, new[] { "Alive" }, ("_maximumHealth", 10f), ("_clickDamage", 3f)),
                    ComponentState<HealthComponentState>(HealthComponentStateType.DamagedByClick, new[] { "Armored" }, ("_maximumHealth", 20f), ("_clickDamage", 1f)));
            }).GetComponent<HealthComponent>();
        }

        private static void Click(Vector3 screenPosition)
        {
            // Button 0 is pressed at the point.
            PressMouseButton(0, screenPosition);
            Tick(0.02f);
        }
    }
}
