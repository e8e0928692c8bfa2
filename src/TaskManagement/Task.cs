/*
 * Describes the cost of a piece of work and the task that follows it. GetCurrentCosts takes the
 * base costs, plus any extra costs the given level object adds, and scales them by the product of
 * all cost-reduction bonuses that apply to this task. IsTaskAvailable checks every resulting cost
 * against the level's stock.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
   [CreateAssetMenu(menuName = "Belmera/Task/New Task", fileName = "Task")]
    public class Task : ScriptableObject
    {
        public TaskTargetType TargetType => _targetType;
        public ITagCollection TargetTags => _targetTags;
        public int TargetInstanceId => _targetInstanceId;
        public int TargetPrefabId => _targetPrefabId;
        public Task NextTask => _nextTask;
        
        [SerializeField]
        private List<TaskCost> _taskCostsNew;
        [SerializeField]
        private Task _nextTask;
        
        [SerializeField]
        private TaskTargetType _targetType;
        [SerializeField, HideInInspector]
        private TagCollection _targetTags;
        [SerializeField, HideInInspector]
        private int _targetPrefabId;
        [SerializeField, HideInInspector]
        private int _targetInstanceId;

        /// <summary>
        /// Every call of GetCurrentCosts reuses this one list, so each returned result is
        /// overwritten by the next call. Copy it to keep it.
        /// </summary>
        private List<TaskCost> _currentTaskCosts;

        public IEnumerable<TaskCost> GetCurrentCosts(LevelObject.LevelObject targetLevelObject)
        {
            if (_currentTaskCosts == null) {
                _currentTaskCosts = new List<TaskCost>();
            }
            var bonuses = SceneSingleton<Level.Level>.Instance.GetBonuses<TaskCostReduceBonus>();
            // Starts at 1 and multiplies in each matching bonus. Modifiers 0.5 and 0.8 give 0.4,
            // so a base cost of 10 becomes 4. With no bonus, costs stay unchanged.
            var costModifier = bonuses.Where(costReduceBonus => costReduceBonus.IsTaskAffected(this))
                .Aggregate(1f, (current, costReduceBonus) => current * costReduceBonus.CostModifier);
            
            _currentTaskCosts.Clear();
            foreach (var taskCost in _taskCostsNew) {
                _currentTaskCosts.Add(new TaskCost(taskCost, costModifier));
            }

            var taskCostModifierComponent = targetLevelObject.GetComponent<TaskCostModifierComponent>();
            if (taskCostModifierComponent == null) {
                return _currentTaskCosts;
            }

            // Extra costs from the object's modifier component are scaled by the same bonus
            // product.
            foreach (var taskCost in taskCostModifierComponent.AdditionalTaskCosts) {
                _currentTaskCosts.Add(new TaskCost(taskCost, costModifier));
            }

            return _currentTaskCosts;
        }

        public bool IsTaskAvailable(LevelObject.LevelObject targetLevelObject)
        {
            // A task with no costs at all counts as available.
            return GetCurrentCosts(targetLevelObject).All(cost => cost.IsAvailable());
        }
    }
}
