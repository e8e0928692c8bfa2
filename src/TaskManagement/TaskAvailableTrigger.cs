/*
 * Trigger asset that fires when its task can be started on some level object carrying the given
 * tags.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Task available trigger")]
    public class TaskAvailableTrigger : BaseTrigger
    {
        [SerializeField]
        private TagCollection _targetLevelObjectTags;
        [SerializeField]
        private Task _task;
        
        public override ITriggerHandler GetHandler()
        {
            return new TaskAvailableTriggerHandler(this);
        }

        /// <summary>
        /// Fills the caller's list with the tagged level objects. It returns true for the first
        /// object whose current state offers the task, that has an active and unblocked
        /// WorkWaypointComponent, and whose costs can be paid. It returns false when no object
        /// qualifies, including when the list is empty.
        /// </summary>
        public bool CheckTaskAvailability(ref List<LevelObject.LevelObject> collection)
        {
            SceneSingleton<Level.Level>.Instance.GetLevelObjectsByTags(_targetLevelObjectTags, ref collection);
            foreach (var levelObject in collection) {
                if (!levelObject.CurrentState.Tasks.Contains(_task)) {
                    continue;
                }
                var workWaypointComponent = levelObject.GetComponent<WorkWaypointComponent>();
                if (workWaypointComponent == null || !workWaypointComponent.Active || workWaypointComponent.Blocked) {
                    continue;
                }

                if (_task.IsTaskAvailable(levelObject)) {
                    return true;
                }
            }
            return false;
        }
    }
}
