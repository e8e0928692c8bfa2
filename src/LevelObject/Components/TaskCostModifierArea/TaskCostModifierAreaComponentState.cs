/*
 * Serialized state of the cost modifier area: the extra task costs handed to every affected
 * component when the area activates.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    [Serializable]
    public class TaskCostModifierAreaComponentState : AbstractAreaComponentState
    {
        [SerializeField]
        private List<TaskCost> _additionalCosts;
        
        public List<TaskCost> AdditionalCosts => _additionalCosts;
    }
}
