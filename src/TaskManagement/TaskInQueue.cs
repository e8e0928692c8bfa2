/*
 * Holds one queued task between two level objects. The constructor evaluates the task's current
 * costs once and splits them into worker costs and other resource costs. The worker list starts
 * empty.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;

namespace Belmera.Game.TaskManagement
{
    public class TaskInQueue
    {
        public TaskInQueue(Task task, LevelObject.LevelObject initiator, LevelObject.LevelObject target)
        {
            Task = task;
            Initiator = initiator;
            Target = target;
            WorkerCosts = new List<TaskCost>();
            ResourceCosts = new List<TaskCost>();
            Workers = new List<WorkerComponent>();
            
            // Costs are computed for the initiator, not the target. They are copied into this
            // object's own lists because GetCurrentCosts returns a list that it reuses on every
            // call.
            var costs = task.GetCurrentCosts(initiator);
            foreach (var taskCost in costs) {
                if (taskCost.Resource is Resources.WorkerResource) {
                    WorkerCosts.Add(taskCost);
                }
                else {
                    ResourceCosts.Add(taskCost);
                }
            }
        }

        public LevelObject.LevelObject Initiator { get; }
        public LevelObject.LevelObject Target { get; }
        public Task Task { get; }
        public List<WorkerComponent> Workers { get; }
        public List<TaskCost> WorkerCosts { get; }
        public List<TaskCost> ResourceCosts { get; }
    }
}
