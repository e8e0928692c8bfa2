/*
 * Tests an area component that, every interval while its owner is in "On", changes the health of
 * objects tagged "unit" inside, outside or regardless of its circles, counting rounds in
 * ModifyTimesCounter. BuildArea puts the area object at the origin with one circle of radius 2 and
 * a 1 s interval. BuildUnit places targets with 10 health and a chosen tag. Each test lets one
 * 0.02 s frame pass, then runs a little past whole seconds, such as 3.1 s for three rounds, and
 * reads health values.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Game.LevelObject.Components.HealthArea;
using Belmera.Utils;
using UnityEngine;
using Xunit;
using static Belmera.Game.LevelObject.Components.Common.Areas.AbstractAreaComponentStateType;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class HealthAreaTests : SceneTest
    {
        [Fact]
        public void EachIntervalHurtsTaggedObjectsInsideTheArea()
        {
            var area = BuildArea(AllObjectsInsideArea, -1f, Vector3.zero);
            var inside = BuildUnit(new Vector3(1, 1), "unit");
            // Exactly 2 from the centre, the radius, and left unhurt, so the edge counts as
            // outside.
            var onTheEdge = BuildUnit(new Vector3(2, 0), "unit");
            // Inside the circle but tagged "tree", so not affected.
            var untagged = BuildUnit(new Vector3(0.5f, 0), "tree");
            Tick(0.02f);

            Run(3.1f);
            // Three rounds of -1 take the inside unit from 10 to 7.
            Assert.Equal(new[] { 7f, 10f, 10f }, new[] { inside.CurrentHealth, onTheEdge.CurrentHealth, untagged.CurrentHealth });
            Assert.Equal(3, area.ModifyTimesCounter);
        }

        [Fact]
        public void OutsideAndAllObjectsStatesReachTheirSidesOfTheTurnedArea()
        {
            // Turned a quarter round, the area centred at (0, 3) lies at (-3, 0).
            BuildArea(AllObjectsOutsideArea, -1f, new Vector3(0, 3)).transform.rotation = Quaternion.Euler(0, 0, 90);
            // The AllObjects state hurts every tagged unit, wherever it is.
            BuildArea(AllObjects, -2f, new Vector3(0, 3)).transform.rotation = Quaternion.Euler(0, 0, 90);
            // 0.5 from the turned centre (-3, 0), so inside: only the -2 area reaches it, 10 to 8.
            var near = BuildUnit(new Vector3(-3, 0.5f), "unit");
            // About 4.24 from (-3, 0), so outside: -1 and -2 give 7; unturned, this point would be
            // the centre.
            var far = BuildUnit(new Vector3(0, 3), "unit");
            Tick(0.02f);

            Run(1.1f);
            Assert.Equal(new[] { 8f, 7f }, new[] { near.CurrentHealth, far.CurrentHealth });
        }

        [Fact]
        public void TheCounterTriggerStopsTheAreaAndReactivationCountsAfresh()
        {
            var secondTime = Create<ValueComparer>(("_comparerType", ValueComparerType.Equal), ("_value", 2f));
            var trigger = Trigger<HealthAreaComponentTrigger>(HealthAreaComponentEventType.Modified, 1,
                TriggerWithLevelObjectType.TriggerOwner, ("_modifyTimesCounterValue", secondTime));
            // TriggerOwner ties the trigger to this area's own Modified events.
            var area = BuildArea(AllObjectsInsideArea, -1f, Vector3.zero, Transition(trigger, "Off"));
            var unit = BuildUnit(new Vector3(1, 0), "unit");
            Tick(0.02f);

            Run(4.1f);
            // The second round, at about 2 s, matched the comparer and switched the area off.
            Assert.Equal("Off", area.LevelObject.CurrentStateName);
            // Only two rounds of -1 landed before the switch, so 10 became 8.
            Assert.Equal(8f, unit.CurrentHealth);

            area.LevelObject.CurrentStateName = "On";
            Run(1.1f);
            // The counter starts again on reactivation: one round gives 1, not 3.
            Assert.Equal(1, area.ModifyTimesCounter);
            Assert.Equal(7f, unit.CurrentHealth);
        }

        // In "On" it changes the health of "unit" objects within 2 of the centre by the modifier every second.
        private static HealthAreaComponent BuildArea(AbstractAreaComponentStateType type, float modifier, Vector3 centre,
            params TriggeredStateTransition[] onTransitions)
        {
            return Build("Area", Vector3.zero, gameObject =>
            {
                AddLevelObject(gameObject, "On", State("On", null, onTransitions), State("Off"));
                AddWithStates<HealthAreaComponent, HealthAreaComponentState>(gameObject,
                    ComponentState<HealthAreaComponentState>(type, new[] { "On" }, ("_affectedObjectsTags", Tags("unit")),
                        ("_areas", new List<Area> { Create<Area>(("_areaCenter", centre), ("_areaRadius", 2f)) }),
                        ("_healthModifier", modifier), ("_timeInterval", 1f)));
            }).GetComponent<HealthAreaComponent>();
        }

        private static HealthComponent BuildUnit(Vector3 position, string tag)
        {
            return Build("Unit", position, gameObject =>
            {
                SetField(AddLevelObject(gameObject, "Alive", State("Alive")), "_tags", Tags(tag));
                AddWithStates<HealthComponent, HealthComponentState>(gameObject,
                    ComponentState<HealthComponentState>(HealthComponentStateType.DamagedByClick, new[] { "Alive" }, ("_maximumHealth", 10f)));
            }).GetComponent<HealthComponent>();
        }
    }
}
