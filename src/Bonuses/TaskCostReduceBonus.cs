using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    /// <summary>
    /// Multiplies the costs of the listed tasks, or of every task when the list is empty.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Task cost reduce bonus", fileName = "TaskCostReduceBonus")]
    public class TaskCostReduceBonus : Bonus
    {
        [SerializeField]
        private List<Task> _tasks;

        [SerializeField]
        private float _costModifier;

        public float CostModifier => _costModifier;

        public bool IsTaskAffected(Task task)
        {
            return _tasks.Count == 0 || _tasks.Contains(task);
        }
    }
}
