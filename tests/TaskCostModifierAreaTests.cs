/*
 * Checks a component that, while its area object is in "On", adds 2 stone to the task costs of
 * "house" objects inside or outside a circle placed relative to the area object. Each house offers
 * _task, which costs 1 wood. Costs are read back through GetCurrentCosts, or seen as what AddTask
 * takes from the level.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.LevelObject.Components.TaskCostModifierArea;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class TaskCostModifierAreaTests : SceneTest
    {
        private readonly Resource _wood = Create<Resource>();
        private readonly Resource _stone = Create<Resource>();
        private readonly Task _task;

        public TaskCostModifierAreaTests()
        {
            _task = TaskAsset((_wood, 1));
        }

        [Fact]
        public void ObjectsInsideTheActiveAreaPayItsExtraCosts()
        {
            // Ten of each, so each drop shows exactly what the two AddTask calls took.
            Level.ModifyResourceCount(_wood, 10);
            Level.ModifyResourceCount(_stone, 10);
            // 0.5 from the centre, inside the radius-1 circle; the other house is 5 away.
            var inside = BuildHouse("Inside", new Vector3(0.5f, 0), "house");
            var outside = BuildHouse("Outside", new Vector3(5, 0), "house");
            var area = BuildArea(Quaternion.identity, AbstractAreaComponentStateType.AllObjectsInsideArea, Vector3.zero);
            Tick(0.02f);

            area.CurrentStateName = "On";
            TaskManager.Instance.AddTask(inside, _task);
            TaskManager.Instance.AddTask(outside, _task);

            // Wood: two tasks at 1 each, 10 - 2 = 8; stone: only the inside house pays 2, 10 - 2 =
            // 8.
            Assert.Equal(8f, Level.GetResourceCount(_wood));
            Assert.Equal(8f, Level.GetResourceCount(_stone));

            area.CurrentStateName = "Off";
            // Costs are worked out when asked, so turning the area off drops the extra at once.
            Assert.Equal(new[] { (_wood, 1) }, Costs(inside));
        }

        [Fact]
        public void AreaPicksTaggedObjectsByItsTypeAroundItsRotatedCentre()
        {
            // The centre (2, 0) turned 90 degrees is (0, 2); radius 1 holds (0, 2.9) but not (0, 3).
            var inside = BuildHouse("Inside", new Vector3(0, 2.9f), "house");
            var onEdge = BuildHouse("On edge", new Vector3(0, 3), "house");
            // "shed" lacks the "house" tag, so only the task's own cost is charged.
            var untagged = BuildHouse("Untagged", new Vector3(0, 2), "shed");
            var far = BuildHouse("Far", new Vector3(0, -2), "house");
            // AllObjectsOutsideArea charges the houses the circle does not hold.
            var area = BuildArea(Quaternion.Euler(0, 0, 90), AbstractAreaComponentStateType.AllObjectsOutsideArea, new Vector3(2, 0));
            // With no task list it doubles _task's costs here, so 1 wood becomes 2.
            Level.AddBonus(Create<TaskCostReduceBonus>(("_costModifier", 2f)));
            Tick(0.02f);

            area.CurrentStateName = "On";

            // At distance 0.9 from the turned centre, inside, so no extra.
            Assert.Equal(new[] { (_wood, 2) }, Costs(inside));
            // At distance exactly 1 the house is not held, so it pays the 2 stone, doubled to 4.
            Assert.Equal(new[] { (_wood, 2), (_stone, 4) }, Costs(onEdge));
            Assert.Equal(new[] { (_wood, 2) }, Costs(untagged));
            // Extra costs get the same bonus modifier as the task's own.
            Assert.Equal(new[] { (_wood, 2), (_stone, 4) }, Costs(far));
        }

        private List<(Resource, int)> Costs(LevelObject.LevelObject target)
        {
            // Tuples let expected costs be written inline and compared in order.
            return _task.GetCurrentCosts(target).Select(c => (c.Resource, c.ResourceCount)).ToList();
        }

        private LevelObject.LevelObject BuildHouse(string name, Vector3 position, string tag)
        {
            return Build(name, position, gameObject =>
            {
                AddLevelObject(gameObject, "Built", State("Built", new List<Task> { _task }));
                // The area's _affectedObjectsTags is matched against these level object tags.
                SetField(gameObject.GetComponent<LevelObject.LevelObject>(), "_tags", Tags(tag));
                AddWithStates<TaskCostModifierComponent, TaskCostModifierComponentState>(gameObject,
                    ComponentState<TaskCostModifierComponentState>(TaskCostModifierComponentStateType.Modifiable, new[] { "Built" }));
            }).GetComponent<LevelObject.LevelObject>();
        }

        // An area object, "Off" at first, whose state "On" adds 2 stone to "house" objects.
        private LevelObject.LevelObject BuildArea(Quaternion rotation, AbstractAreaComponentStateType type, Vector3 centre)
        {
            return Build("Area", Vector3.zero, gameObject =>
            {
                // The rotation turns the area's centre offset around the object, as the
                // rotated-centre test shows.
                gameObject.transform.rotation = rotation;
                AddLevelObject(gameObject, "Off", State("Off"), State("On"));
                AddWithStates<TaskCostModifierAreaComponent, TaskCostModifierAreaComponentState>(gameObject,
                    ComponentState<TaskCostModifierAreaComponentState>(type, new[] { "On" }, ("_affectedObjectsTags", Tags("house")),
                        ("_areas", new List<Area> { Create<Area>(("_areaCenter", centre), ("_areaRadius", 1f)) }),
                        ("_additionalCosts", new List<TaskCost> { Create<TaskCost>(("_resource", _stone), ("_resourceCount", 2)) })));
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
