/*
 * Scene-wide queue that turns task requests into worker assignments. AddTask checks for duplicates
 * and availability, resolves a target object, queues the task, dispatches an event and deducts its
 * resource costs. It can also bind workers carried over from a finished task. A coroutine started
 * in Init then polls at each end of frame and fills the remaining worker cost slots with the
 * nearest free registered worker. CancelTask refunds resources, while CompleteTask keeps them
 * spent and defers queuing any NextTask to the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;


namespace Belmera.Game.TaskManagement
{
    public class TaskManager : SceneSingleton<TaskManager>
    {
        /// <summary>
        /// Registered workers, kept free of duplicates by AddWorker; the polling loop picks only
        /// from these, while workers passed into AddTask are bound without being looked up here.
        /// </summary>
        private List<WorkerComponent> _taskWorkers;
        /// <summary>
        /// Queued tasks in insertion order, which is the order the polling loop serves them; an
        /// entry leaves only through CancelTask or CompleteTask.
        /// </summary>
        private List<TaskInQueue> _tasksQueue;
        private Coroutine _taskCoroutine;
        
        protected override void Init()
        {
            _taskWorkers = new List<WorkerComponent>();
            _tasksQueue = new List<TaskInQueue>();
            // Only Init starts the polling coroutine, after the lists exist; OnDisable stops it.
            _taskCoroutine = StartCoroutine(CheckTasksToStart());
        }
        
        private void OnDisable()
        {
            StopCoroutine(_taskCoroutine);
        }

        public void AddWorker(WorkerComponent newWorkerComponent)
        {
            if (!_taskWorkers.Contains(newWorkerComponent))
            {
                _taskWorkers.Add(newWorkerComponent);
            }
        }

        public void RemoveWorker(WorkerComponent workerComponent)
        {
            _taskWorkers.Remove(workerComponent);
        }

        public void AddTask(LevelObject.LevelObject taskInitiator, Task task, List<WorkerComponent> taskWorkers = null)
        {
            // An initiator holds at most one queued entry of a given task, so a repeat request is
            // dropped silently.
            foreach (TaskInQueue queuedTask in _tasksQueue)
            {
                if (queuedTask.Initiator == taskInitiator && queuedTask.Task == task)
                    return;
            }

            if (!task.IsTaskAvailable(taskInitiator))
                return;
            LevelObject.LevelObject taskTarget;
            // TaskInitiator and PreviousTaskTarget both resolve to the initiator. Deprecated looks
            // up by prefab id when TargetInstanceId is 0, else by instance id. Any other type, or
            // a failed lookup, leaves the target null, and nothing is queued.
            switch (task.TargetType)
            {
                case TaskTargetType.TaskInitiator:
                case TaskTargetType.PreviousTaskTarget:
                    taskTarget = taskInitiator;
                    break;
                case TaskTargetType.Deprecated:
                    taskTarget = task.TargetInstanceId == 0? Level.Level.Instance.GetLevelObjectByPrefabId(task.TargetPrefabId) : Level.Level.Instance.GetLevelObjectByInstanceId(task.TargetInstanceId);
                    break;
                case TaskTargetType.LevelObjectWithTags:
                    taskTarget = Level.Level.Instance.GetLevelObjectByTags(task.TargetTags);
                    break;
                default:
                    taskTarget = null;
                    break;
            }
            if (taskTarget == null)
                return;
            var taskInQueue = new TaskInQueue(task, taskInitiator, taskTarget);
            
            _tasksQueue.Add(taskInQueue);
            EventManager.Instance.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskQueued, taskInQueue));
            // Resources are deducted at queue time; CancelTask gives them back, CompleteTask does
            // not.
            UpdateLevelResources(taskInQueue, -1);
            if (taskWorkers == null)
                return;
            // Carried workers are bound at once, without the polling loop's free check or distance
            // comparison.
            foreach (var taskWorker in taskWorkers)
            {
                TaskCost workerTaskCost = null;
                foreach (var taskCost in taskInQueue.WorkerCosts)
                {
                    if (!taskWorker.WorkerResource.CanActAs(taskCost.Resource))
                        continue;
                    var nearestFreeWaypointWithDistance = taskInQueue.Target.GetComponent<WorkWaypointComponent>()
                        .GetNearestFreeWaypointWithDistance(taskWorker.LevelObject);
                    if (nearestFreeWaypointWithDistance?.Item1 == null)
                        continue;
                    
                    taskInQueue.Workers.Add(taskWorker);
                    taskWorker.StartTask(taskInQueue, nearestFreeWaypointWithDistance.Item1);
                    // Each carried worker fills the first cost slot it matches, removed below.
                    workerTaskCost = taskCost;
                    break;
                }
                // When this worker matched no cost, this removes null, which leaves the list
                // unchanged.
                taskInQueue.WorkerCosts.Remove(workerTaskCost);
            }
            
        }

        public void CancelTask(TaskInQueue taskInQueue)
        {
            // Tasks not in the queue are ignored, so a second cancel neither notifies workers
            // again nor refunds twice.
            if (!_tasksQueue.Contains(taskInQueue))
                return;
            foreach (var worker in taskInQueue.Workers)
            {
                worker.CancelTask();
            }
            _tasksQueue.Remove(taskInQueue);
            EventManager.Instance?.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskCancelled, taskInQueue));
            UpdateLevelResources(taskInQueue, +1);
        }

        public void CompleteTask(TaskInQueue taskInQueue)
        {
            // Unlike CancelTask, this does not check queue membership.
            foreach (var worker in taskInQueue.Workers)
            {
                worker.CompleteTask();
            }
            EventManager.Instance?.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskComplete, taskInQueue));
            if (taskInQueue.Task.NextTask != null)
            {
                // Each completion defers its own follow-up, so completions in the same frame all
                // add theirs. The workers list is passed on so the same workers can carry on with
                // the next task in the chain.
                StartCoroutine(AddDeferredNextTask(taskInQueue, taskInQueue.Workers));
            }
            // The deferred coroutine has already run up to its end-of-frame yield, so by the time
            // AddTask runs this entry is out of the queue and cannot count as a duplicate, even
            // when NextTask is the same task.
            _tasksQueue.Remove(taskInQueue);
        }
        
        /// <summary>
        /// If AddTask rejects the follow-up (duplicate, unavailable or no target), the carried
        /// workers are simply not reassigned.
        /// </summary>
        private IEnumerator AddDeferredNextTask(TaskInQueue taskInQueue, List<WorkerComponent> workers)
        {
            yield return new WaitForEndOfFrame();
            AddTask(taskInQueue.Initiator, taskInQueue.Task.NextTask, workers);
        }

        /// <summary>
        /// Applies each cost times modifier: a cost of 3 with -1 changes the level count by -3,
        /// with +1 by +3. Without a Level instance nothing changes.
        /// </summary>
        private static void UpdateLevelResources(TaskInQueue taskInQueue, int modifier)
        {
            if (Level.Level.Instance == null)
                return;
            foreach (var resourceCost in taskInQueue.ResourceCosts)
            {
                Level.Level.Instance.ModifyResourceCount(resourceCost.Resource, resourceCost.ResourceCount * modifier);
            }
        }

        /// <summary>
        /// Runs at each end of frame for as long as it isn't stopped, assigning at most one worker
        /// to each task per pass.
        /// </summary>
        private IEnumerator CheckTasksToStart()
        {
            var wait = new WaitForEndOfFrame();
            while (true)
            {
                yield return wait;
                foreach (TaskInQueue taskInQueue in _tasksQueue)
                {
                    // Tasks with no open worker slots stay queued but are skipped.
                    if (taskInQueue.WorkerCosts.Count == 0)
                        continue;
                    WorkerComponent minimalDistanceWorker = null;
                    TaskCost minimalDistanceWorkerTaskCost = null;
                    Tuple<WorkWaypoint, float> minimalDistanceWaypointWithDistance = null;
                    foreach (WorkerComponent taskWorker in _taskWorkers)
                    {
                        if (!taskWorker.IsFree())
                            continue;
                        // A worker is weighed only on the first cost slot it can act as that has a
                        // free waypoint on the target; the break below stops there whether or not
                        // it wins.
                        foreach (TaskCost taskCost in taskInQueue.WorkerCosts)
                        {
                            if (!taskWorker.WorkerResource.CanActAs(taskCost.Resource))
                                continue;
                            Tuple<WorkWaypoint, float> nearestFreeWaypointWithDistance =
                                taskInQueue.Target.GetComponent<WorkWaypointComponent>()
                                    .GetNearestFreeWaypointWithDistance(taskWorker.LevelObject);

                            if (nearestFreeWaypointWithDistance?.Item1 == null)
                                continue;

                            // Strict less-than keeps the earlier worker on ties: free workers at
                            // distances 5 and 3 give the one at 3, two at 3 give the first in
                            // _taskWorkers.
                            if (minimalDistanceWaypointWithDistance == null ||
                                nearestFreeWaypointWithDistance.Item2 < minimalDistanceWaypointWithDistance.Item2)
                            {
                                minimalDistanceWaypointWithDistance = nearestFreeWaypointWithDistance;
                                minimalDistanceWorker = taskWorker;
                                minimalDistanceWorkerTaskCost = taskCost;
                            }

                            break;
                        }
                    }

                    if (minimalDistanceWorker == null)
                        continue;
                    // The winner's cost slot is consumed, so the task needs one fewer worker next
                    // pass; any other candidates wait for later frames.
                    taskInQueue.WorkerCosts.Remove(minimalDistanceWorkerTaskCost);
                    taskInQueue.Workers.Add(minimalDistanceWorker);
                    minimalDistanceWorker.StartTask(taskInQueue, minimalDistanceWaypointWithDistance.Item1);
                }
            }
        }
        
        /// <summary>
        /// Unlike the assignment loop, this needs an exact resource match; CanActAs is not
        /// consulted.
        /// </summary>
        public bool HasFreeWorkers(WorkerResource workerResource)
        {
            // Returns on the first free worker with that exact resource; an empty list gives
            // false.
            foreach (WorkerComponent taskWorker in _taskWorkers)
            {
                if (taskWorker.WorkerResource == workerResource && taskWorker.IsFree())
                    return true;
            }
            return false;
        }
    }
}
