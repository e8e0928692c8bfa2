/*
 * Makes a level object a worker that the TaskManager can assign tasks to. Activation registers it
 * with the TaskManager, adds one to the level count of its state's resource and subscribes to
 * bonus and runner events; deactivation undoes each step. A task begins with StartTask, which
 * marks its work waypoint occupied, and ends with CompleteTask or CancelTask, which dispatch their
 * event first and then free the waypoint. The worker speed multiplier is rebuilt from all level
 * bonuses and pushed to an animator parameter.
 */
using System.Collections.Generic;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Worker
{
    [DisallowMultipleComponent]
    public class WorkerComponent : BaseComponent<WorkerComponentState, WorkerComponentStateType>
    {
        /// <summary>
        /// Optional animator float parameter that receives the speed multiplier; empty disables it.
        /// </summary>
        [SerializeField, AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        /// <summary>
        /// Product of the modifiers of all WorkerSpeedBonus instances affecting this object, 1 when
        /// none apply.
        /// </summary>
        private float _resultSpeedBonus;
        /// <summary>
        /// May be null; then the backpack checks and additions are skipped.
        /// </summary>
        private RunnerComponent _runnerComponent;

        public WorkWaypoint TaskWaypoint { get; private set; }
        public Resource WorkerResource => CurrentState.Resource;
        public TaskInQueue CurrentTask { get; private set; }
        public float ResultSpeedBonus => _resultSpeedBonus;

        protected override void Awake()
        {
            base.Awake();
            _runnerComponent = GetComponent<RunnerComponent>();
        }

        protected override void ActivateCurrentState()
        {
            SceneSingleton<TaskManager>.Instance.AddWorker(this);
            // Paired with the -1 in DeactivateCurrentState, so the level count reflects active
            // workers per resource.
            SceneSingleton<Level.Level>.Instance.ModifyResourceCount(CurrentState.Resource, 1);
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
            RefreshResultSpeedBonus();
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            // Null-conditional calls keep deactivation working when scene singletons are already
            // gone.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
            SceneSingleton<Level.Level>.Instance?.ModifyResourceCount(CurrentState.Resource, -1);
            SceneSingleton<TaskManager>.Instance?.RemoveWorker(this);
        }

        /// <summary>
        /// Free means active state, no task and, when a runner exists, an empty backpack.
        /// </summary>
        public bool IsFree()
        {
            return CurrentState != null
                   && CurrentTask == null
                   && (_runnerComponent == null || _runnerComponent.BackpackIsEmpty)
                   && CurrentState.StateType == WorkerComponentStateType.Active;
        }

        public void StartTask(TaskInQueue newTask, WorkWaypoint taskWaypoint)
        {
            // A second task is ignored while one is running; taskWaypoint must not be null since
            // it is marked occupied.
            if (CurrentTask != null)
                return;
            CurrentTask = newTask;
            TaskWaypoint = taskWaypoint;
            // Excludes this waypoint from GetNearestFreeWaypointWithDistance until ClearTask.
            TaskWaypoint.Occupied = true;
            
            // Dispatched after the fields are set so listeners, such as WorkerComponentTrigger
            // reading CurrentTask.Task, see the new task.
            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new WorkerComponentEvent(WorkerComponentEventType.TaskRecieved, this));
        }

        public void CompleteTask()
        {
            if (CurrentTask is null)
                return;
            
            // Dispatched before ClearTask so listeners still see CurrentTask and TaskWaypoint.
            SceneSingleton<EventManager>.Instance?.DispatchEvent(
                new WorkerComponentEvent(WorkerComponentEventType.TaskComplete, this));
            ClearTask();
        }

        public void CancelTask()
        {
            if (CurrentTask is null)
                return;
            
            // Same ordering as CompleteTask: listeners see the task being cancelled.
            SceneSingleton<EventManager>.Instance?.DispatchEvent(
                new WorkerComponentEvent(WorkerComponentEventType.TaskCancelled, this));
            ClearTask();
        }

        public void AddResourceValuesToBackpack(IEnumerable<ResourceValue> resourceValues)
        {
            if (_runnerComponent is null)
                return;
            
            _runnerComponent.AddToBackpack(resourceValues);
        }

        private void ClearTask()
        {
            CurrentTask = null;
            // Frees the waypoint for other workers before dropping the reference.
            TaskWaypoint.Occupied = false;
            TaskWaypoint = null;
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            // Only worker speed bonuses that affect this object trigger a recomputation.
            if (!(bonusEvent.Target is WorkerSpeedBonus bonus))
                return;

            if (bonus == null || !bonus.IsLevelObjectAffected(LevelObject))
                return;

            RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Recomputes from scratch rather than applying one bonus, so added and removed bonuses are
        /// both handled. For example, modifiers 1.5 and 2 give 3; no affecting bonus gives 1.
        /// </summary>
        private void RefreshResultSpeedBonus()
        {
            _resultSpeedBonus = 1;
            
            // Without a level the multiplier stays 1 and the animator is not updated.
            if (SceneSingleton<Level.Level>.Instance == null)
                return;
            
            IEnumerable<WorkerSpeedBonus> bonuses =
                SceneSingleton<Level.Level>.Instance.GetBonuses<WorkerSpeedBonus>();
            
            foreach (WorkerSpeedBonus workerSpeedBonus in bonuses)
            {
                if (workerSpeedBonus.IsLevelObjectAffected(LevelObject))
                    _resultSpeedBonus *= workerSpeedBonus.SpeedModifier;
            }

            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter))
            {
                // The parameter name is turned into an animator hash through a shared cache.
                LevelObject.GetComponent<Animator>()
                    .SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter),
                        _resultSpeedBonus);
            }
        }

        private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
        {
            // Reacts only to this object's runner finishing a run while the worker is active.
            if (!Active || runnerComponentEvent.Target.LevelObject != LevelObject ||
                runnerComponentEvent.EventSubtype != RunnerComponentEventType.CompleteRunning)
                return;
            
            // Finishing a run in the Task state means the worker reached its task, so work is
            // reported as started.
            if (runnerComponentEvent.Target.CurrentStateType == RunnerStateType.Task)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new WorkerComponentEvent(WorkerComponentEventType.TaskStarted, this));
            }
        }
    }
}
