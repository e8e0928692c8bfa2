/*
 * Serializable pair of a resource and an amount. Its constructors copy a cost either as it is or
 * scaled by a factor.
 */
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [System.Serializable]
    public class TaskCost
    {
        public Resource Resource => _resource;
        public int ResourceCount => _resourceCount;
        
        [SerializeField]
        private Resource _resource;
        [SerializeField]
        private int _resourceCount;
        
        public TaskCost(TaskCost taskCost)
        {
            _resource = taskCost._resource;
            _resourceCount = taskCost._resourceCount;
        }

        public TaskCost(TaskCost taskCost, float costModifier)
        {
            _resource = taskCost._resource;
            // Mathf.RoundToInt sends halves to the even integer, so 5 scaled by 0.5 becomes 2.
            _resourceCount = Mathf.RoundToInt(taskCost._resourceCount * costModifier);
        }

        public bool IsAvailable()
        {
            // A cost equal to the level's current count still counts as affordable.
            return _resourceCount <= SceneSingleton<Level.Level>.Instance.GetResourceCount(_resource);
        }
    }
}
