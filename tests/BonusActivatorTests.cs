/*
 * Tests an activator component that adds an object's bonuses to the level while that object is in
 * a state listing them, and removes them when it leaves. Every shrine from BuildShrine holds the
 * same two bonus instances, so the level's list can be compared with them directly. Tests switch
 * states by setting CurrentStateName after one 0.02 s frame and read Level.GetBonuses or recorded
 * BonusEvent values. The last test has another object change state on the activation event only
 * when the active bonus count passes a comparer.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.BonusActivator;
using Belmera.Utils;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class BonusActivatorTests : SceneTest
    {
        /// <summary>
        /// Made once per test and shared by every shrine, so the level lists each instance once for
        /// each activator holding it.
        /// </summary>
        private readonly Bonus _speed = Create<WorkerSpeedBonus>();
        private readonly Bonus _cost = Create<TaskCostReduceBonus>();

        [Fact]
        public void StateBonusesAreActiveOnTheLevelWhileTheStateIs()
        {
            var shrine = BuildShrine("Shrine");
            var events = Record<BonusEvent>();
            Tick(0.02f);

            // Going from "Off" straight to "Two" adds both bonuses, giving two Added events.
            shrine.CurrentStateName = "Two";
            Assert.Equal(new[] { _speed, _cost }, Level.GetBonuses<Bonus>());

            shrine.CurrentStateName = "Off";
            Assert.Empty(Level.GetBonuses<Bonus>());
            // Two Added events from entering "Two", then two Removed events from leaving it.
            Assert.Equal(new[] { BonusEventType.Added, BonusEventType.Added, BonusEventType.Removed, BonusEventType.Removed },
                events.Select(e => e.EventSubtype));
        }

        [Fact]
        public void SharedBonusStaysActiveUntilEveryActivatorLeavesIt()
        {
            var first = BuildShrine("First");
            var second = BuildShrine("Second");
            Tick(0.02f);

            // Trace: "Two" adds speed and cost, the second shrine's "One" adds a second speed, and
            // the first moving to "One" removes only its cost, leaving one speed per activator.
            first.CurrentStateName = "Two";
            second.CurrentStateName = "One";
            first.CurrentStateName = "One";
            Assert.Equal(new[] { _speed, _speed }, Level.GetBonuses<Bonus>());

            // The first shrine leaving removes only its own speed entry.
            first.CurrentStateName = "Off";
            Assert.Equal(new[] { _speed }, Level.GetBonuses<Bonus>());
        }

        [Fact]
        public void TriggerCountsOnlyEventsWhoseActiveBonusCountFits()
        {
            var shrine = BuildShrine("Shrine");
            // "Any" lets the shrine's event fire the watcher's trigger; the comparer needs at
            // least 2 active bonuses.
            var trigger = Trigger<BonusActivatorComponentTrigger>(BonusActivatorComponentEventType.BonusesActivated, 1, TriggerWithLevelObjectType.Any,
                ("_activeBonusesCountValue", Create<ValueComparer>(("_comparerType", ValueComparerType.GreaterOrEqual), ("_value", 2f))));
            var watcher = Build("Watcher", Vector3.zero, gameObject =>
                AddLevelObject(gameObject, "Waiting", State("Waiting", null, Transition(trigger, "Blessed")), State("Blessed")))
                .GetComponent<LevelObject.LevelObject>();
            Tick(0.02f);

            shrine.CurrentStateName = "One";
            // "One" activates a single bonus, under 2, so the watcher stays.
            Assert.Equal("Waiting", watcher.CurrentStateName);

            shrine.CurrentStateName = "Two";
            // "Two" activates two bonuses, meeting the comparer, so the watcher moves on.
            Assert.Equal("Blessed", watcher.CurrentStateName);
        }

        // An object, "Off" at first, whose state "One" gives the speed bonus and "Two" both.
        private LevelObject.LevelObject BuildShrine(string name)
        {
            return Build(name, Vector3.zero, gameObject =>
            {
                AddLevelObject(gameObject, "Off", State("Off"), State("One"), State("Two"));
                AddWithStates<BonusActivatorComponent, BonusActivatorComponentState>(gameObject,
                    ComponentState<BonusActivatorComponentState>(BonusActivatorComponentStateType.Active, new[] { "One" },
                        ("_bonuses", new List<Bonus> { _speed })),
                    ComponentState<BonusActivatorComponentState>(BonusActivatorComponentStateType.Active, new[] { "Two" },
                        ("_bonuses", new List<Bonus> { _speed, _cost })));
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
