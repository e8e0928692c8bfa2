/*
 * Moves the object along the road toward a target waypoint, which is chosen per state type: tagged
 * search, worker task or random. In the Idle state the object stays still. A coroutine ticks every
 * UpdateRate seconds. On each tick it asks Road for a fresh path into a stack and skips points
 * already reached, dispatching events for reached waypoints, blockers, arrival and every move. It
 * then steps the transform toward the next point. Speed is the state's tag-based speed multiplied
 * by the product of runner speed bonuses, which is recomputed on bonus events. Animator floats
 * mirror the backpack, the facing direction, the speed bonus and the current road tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.Road;
using Belmera.Utils;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    /// <summary>
    /// Компонент отправляющий объект в определенный путь.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RunnerWaypointComponent))]
    public class RunnerComponent : BaseComponent<RunnerComponentState, RunnerStateType>
    {
        /// <summary>
        /// Период обновления.
        /// </summary>
        private const float UpdateRate = 0.013f;

        /// <summary>
        /// Animator float names are hashed through AnimatorStringsHashesCache when used; an empty
        /// name turns off updates for that parameter.
        /// </summary>
        [SerializeField, AnimatorParameterSelector]
        private string _animatorBackpackParameter;

        [SerializeField, AnimatorParameterSelector]
        private string _animatorVelocityXParameter;
        
        [SerializeField, AnimatorParameterSelector]
        private string _animatorVelocityYParameter;
        
        [SerializeField, AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        /// <summary>
        /// Запущенная корутина.
        /// </summary>
        private Coroutine _runningCoroutine;
        /// <summary>
        /// Компонент текущей клетки дороги.
        /// </summary>
        private RunnerWaypointComponent _waypointComponent;
        /// <summary>
        /// Дорога.
        /// </summary>
        private Stack<IWaypoint> _runnerWay;
        /// <summary>
        /// Все возможные теги доступные для данного компонента.
        /// </summary>
        private HashSet<string> _allAvailableTags;
        /// <summary>
        /// Результирующий бонус к скорости.
        /// </summary>
        private float _resultSpeedBonus;
        /// <summary>
        /// Точка вращения.
        /// </summary>
        private Vector3 _currentRotationPoint;
        /// <summary>
        /// Флаг сброса точки вращения.
        /// </summary>
        private bool _resetRotationPoint;
        /// <summary>
        /// Рюкзак с ресурсами.
        /// </summary>
        private List<ResourceValue> _backpack;
        /// <summary>
        /// Список последних посещенных клеток.
        /// </summary>
        private HashSet<IWaypoint> _lastVisitedPoints;
        /// <summary>
        /// Время последнего шага.
        /// </summary>
        private float _lastStepTime;
        /// <summary>
        /// May be absent, in which case every animator update is skipped and the tag parameter set
        /// is never built.
        /// </summary>
        private Animator _animator;
        /// <summary>
        /// Names of Float animator parameters that match a tag from any state; filled once in
        /// Awake.
        /// </summary>
        private HashSet<string> _animatorParametersForTags;

        /// <summary>
        /// Текущую целевую клетку.
        /// </summary>
        public IWaypoint TargetWaypoint { get; private set; }
        /// <summary>
        /// Null when there is no current state.
        /// </summary>
        public IReadOnlyCollection<string> AvailableTags => CurrentState?.AvailableTags;
        public RunnerStateType CurrentStateType => CurrentState.StateType;
        /// <summary>
        /// The runner's own waypoint; every path search and distance check starts from its
        /// position.
        /// </summary>
        public RunnerWaypoint Waypoint => _waypointComponent.Waypoint;
        /// <summary>
        /// Offset applied to the transform on the last move; set to zero on ticks where the target
        /// is missing or off the road.
        /// </summary>
        public Vector3 LastMoveVector { get; private set; }
        /// <summary>
        /// Last path point reached within tolerance. It is set before WaypointReached is dispatched
        /// and cleared after a completed run.
        /// </summary>
        public IWaypoint LastReachedWaypoint { get; private set; }
        /// <summary>
        /// Union of the available tags of every state, built on first read and then cached, so
        /// later reads return the same set.
        /// </summary>
        public IEnumerable<string> AllAvailableTags
        {
            get
            {
                if (_allAvailableTags != null)
                    return _allAvailableTags;

                _allAvailableTags = new HashSet<string>();

                foreach (var componentState in ComponentStates)
                {
                    _allAvailableTags.UnionWith(componentState.AvailableTags);
                }

                return _allAvailableTags;
            }
        }
        /// <summary>
        /// True when the backpack has no entries.
        /// </summary>
        public bool BackpackIsEmpty => _backpack.Count == 0;

        /// <summary>
        /// Добавить все ресурсы из <paramref name="resourceValues"/> в рюкзак.
        /// </summary>
        /// <param name="resourceValues"></param>
        public void AddToBackpack(IEnumerable<ResourceValue> resourceValues)
        {
            // The backpack parameter goes to 1 even if the given collection is empty;
            // MoveBackpackToLevelResources sets it back to 0.
            if (!string.IsNullOrEmpty(_animatorBackpackParameter) && _animator != null)
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorBackpackParameter), 1f);

            // Entries are appended, not merged by resource, so the same resource can appear
            // several times.
            _backpack.AddRange(resourceValues);
        }

        protected override void Awake()
        {
            base.Awake();

            // The RequireComponent attribute guarantees this component is present.
            _waypointComponent = GetComponent<RunnerWaypointComponent>();
            _runnerWay = new Stack<IWaypoint>();
            _backpack = new List<ResourceValue>();
            _lastVisitedPoints = new HashSet<IWaypoint>();
            _animator = GetComponent<Animator>();
            // The first facing direction after a start snaps into place instead of blending.
            _resetRotationPoint = true;

            if (_animator == null)
                return;

            _animatorParametersForTags = new HashSet<string>();

            foreach (var animatorControllerParameter in _animator.parameters)
            {
                // Only Float parameters whose name equals an available tag are kept. Reading
                // AllAvailableTags here also builds its cache.
                if (animatorControllerParameter.type == AnimatorControllerParameterType.Float
                    && AllAvailableTags
                        .Contains(animatorControllerParameter.name))
                {
                    _animatorParametersForTags.Add(animatorControllerParameter.name);
                }
            }
        }

        /// <summary>
        /// Активирует текущее состояние.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            // Removed again in DeactivateCurrentState.
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);

            // Until OnActivationComplete picks a new target, listeners see no target.
            TargetWaypoint = null;
            RefreshResultSpeedBonus();
        }

        /// <inheritdoc />
        protected override void OnActivationComplete()
        {
            // Every moving case dispatches StartRunning. The exception is a TaggedWaypoint search
            // that finds nothing, which dispatches TargetWaypointNotFound instead.
            switch (CurrentState.StateType)
            {
                case RunnerStateType.TaggedWaypoint:
                    // Searches from the runner's own waypoint, limited to this state's available
                    // tags and target tags, with the state's RunToBlocker flag passed along.
                    TargetWaypoint = SceneSingleton<Road.Road>.Instance.GetWaypointContainingTags(Waypoint, CurrentState.AvailableTags, CurrentState.TargetWaypointTags, CurrentState.RunToBlocker);
                    
                    if (TargetWaypoint == null)
                    {
                        Debug.Log($"Point not found: {name} {LevelObject.CurrentStateName}");
                    }
                    
                    SceneSingleton<EventManager>.Instance.DispatchEvent(TargetWaypoint == null ? new RunnerComponentEvent(RunnerComponentEventType.TargetWaypointNotFound, this) : new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this));
                    break;
                
                case RunnerStateType.Task:
                    // Takes the waypoint of the task held by the WorkerComponent on the same
                    // object.
                    TargetWaypoint = GetComponent<WorkerComponent>().TaskWaypoint;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this));
                    break;
                
                case RunnerStateType.Random:
                    TargetWaypoint = SceneSingleton<Road.Road>.Instance.GetRandomWaypoint(Waypoint, CurrentState.AvailableTags);
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this));
                    break;

                case RunnerStateType.Idle:
                    // Makes the next run snap its facing direction.
                    _resetRotationPoint = true;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.Idle, this));
                    break;
                
                default:
                    // Any state type not handled above throws.
                    throw new ArgumentOutOfRangeException();
            }
            
            // Started for every state type; in Idle its loop exits at once. The null check keeps a
            // second coroutine from starting while one is held.
            if (_runningCoroutine == null)
                _runningCoroutine = StartCoroutine(Running());
        }
        
        /// <summary>
        /// Деактивирует текущее состояние.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            // Forgetting the handle lets the next activation start a fresh coroutine.
            if (_runningCoroutine != null)
            {
                StopCoroutine(_runningCoroutine);
                _runningCoroutine = null;
            }

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        /// <summary>
        /// Обработчик эвента бонуса.
        /// </summary>
        /// <param name="bonusEvent"></param>
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            // Bonus events for other bonus types are ignored.
            if (!(bonusEvent.Target is RunnerSpeedBonus bonus))
                return;

            if (bonus == null || !bonus.IsLevelObjectAffected(LevelObject))
                return;

            // Recomputes from the level's current bonuses rather than applying only this one.
            RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Пересчитывает результирующий бонус к скорости.
        /// </summary>
        private void RefreshResultSpeedBonus()
        {
            // Product of all matching modifiers, starting at 1; for example, 1.5 and 0.5 give
            // 0.75. Without a level it stays 1 and the animator bonus parameter is left unchanged.
            _resultSpeedBonus = 1f;

            if (SceneSingleton<Level.Level>.Instance == null)
                return;

            foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<RunnerSpeedBonus>())
            {
                if (bonus.IsLevelObjectAffected(LevelObject))
                    _resultSpeedBonus *= bonus.SpeedModifier;
            }

            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter) && _animator != null)
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _resultSpeedBonus);
        }

        /// <summary>
        /// Перемещает ресурсы из рюкзака на уровень.
        /// </summary>
        private void MoveBackpackToLevelResources()
        {
            if (!string.IsNullOrEmpty(_animatorBackpackParameter) && _animator != null)
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorBackpackParameter), 0f);
            
            // Each entry goes to the level separately, in backpack order.
            foreach (var resourceValue in _backpack)
            {
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resourceValue);
            }
            
            // Dispatched before Clear so handlers can still read the delivered resources.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerBackpackEvent(RunnerBackpackEventType.ResourcesMovedToTheLevel, this, _backpack));
            _backpack.Clear();
        }

        /// <summary>
        /// Выполняет прибытие на клетку.
        /// </summary>
        private void RunComplete()
        {
            var completedTarget = TargetWaypoint;
            // Idle arrival does nothing; the moving state types announce completion.
            switch (CurrentState.StateType)
            {
                case RunnerStateType.TaggedWaypoint:
                case RunnerStateType.Task:
                case RunnerStateType.Random:
                    // The backpack is delivered only when the state sets ClearBackpackOnArrival.
                    if (CurrentState.ClearBackpackOnArrival)
                        MoveBackpackToLevelResources();

                    SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.CompleteRunning, this));
                    break;
                case RunnerStateType.Idle:
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Reset after the events so that listeners can still read both values, unless a
            // listener started a new run meanwhile.
            if (TargetWaypoint != completedTarget)
                return;

            LastReachedWaypoint = null;
            TargetWaypoint = null;
        }

        /// <summary>
        /// Алгоритм передвижения.
        /// </summary>
        /// <returns></returns>
        private IEnumerator Running()
        {
            // The visited set is reset per run and seeded with the start point, so the start never
            // raises WaypointReached.
            _lastVisitedPoints.Clear();
            _lastVisitedPoints.Add(Waypoint);
            // The first elapsed time is measured from the coroutine start.
            _lastStepTime = Time.time;
            // A single wait object is reused for every tick.
            var waitForSeconds = new WaitForSeconds(UpdateRate);

            while (CurrentStateType != RunnerStateType.Idle)
            {
                // With no target, or a target off the road, the runner stands still and repeats
                // this event every tick while the condition holds.
                if (TargetWaypoint == null || !SceneSingleton<Road.Road>.Instance.WaypointIsOnRoad(TargetWaypoint))
                {
                    LastMoveVector = Vector3.zero;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.TargetWaypointNotFound, this));
                    yield return waitForSeconds;
                    continue;
                }

                // The path is rebuilt on every tick, so road changes affect the very next step.
                SceneSingleton<Road.Road>.Instance.GetDistanceAndFillPath(Waypoint, TargetWaypoint, CurrentState.AvailableTags, ref _runnerWay, CurrentState.RunToBlocker);

                // Because this starts true, the first popped point is skipped without a distance
                // check whenever more points follow. A path of one point therefore counts as
                // arrival at once.
                var distanceInToleranceRange = true;
                IWaypoint nextNextWaypoint = null;
                var nextWaypoint = _runnerWay.Pop();
                var blockerReached = false;
                var distanceToNextWaypoint = 0f;

                // Keeps popping while the current point is already visited or within tolerance. It
                // stops at the first unvisited point out of tolerance, which becomes the move
                // target, or when the stack runs out.
                while (_runnerWay.Count > 0 && (_lastVisitedPoints.Contains(nextWaypoint) || distanceInToleranceRange))
                {
                    nextWaypoint = _runnerWay.Pop();

                    if (_runnerWay.Count > 0)
                        nextNextWaypoint = _runnerWay.Peek();

                    distanceToNextWaypoint = Vector3.Distance(Waypoint.Position, nextWaypoint.Position);
                    // Two radii of 0.5 give a limit of 1.0: a distance of 0.8 counts as reached,
                    // while 1.2 becomes the point to move toward.
                    distanceInToleranceRange = distanceToNextWaypoint < Waypoint.ToleranceRadius + nextWaypoint.ToleranceRadius;

                    // Each point raises WaypointReached only once per run.
                    if (!_lastVisitedPoints.Contains(nextWaypoint) && distanceInToleranceRange)
                    {
                        _lastVisitedPoints.Add(nextWaypoint);
                        LastReachedWaypoint = nextWaypoint;
                        SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.WaypointReached, this));
                    }

                    // Only a blocker that is within tolerance stops the path scan.
                    if (!nextWaypoint.Blocker || !distanceInToleranceRange)
                        continue;

                    blockerReached = true;
                    break;
                }

                // The runner does not move at a blocker; the next tick plans again and may find
                // the way open.
                if (blockerReached)
                {
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.RoadBlockerReached, this));
                    yield return waitForSeconds;
                    continue;
                }

                // Arrival requires the path to be exhausted with the last point within tolerance;
                // RunComplete runs and the coroutine ends.
                if (_runnerWay.Count == 0 && distanceInToleranceRange)
                {
                    RunComplete();
                    yield break;
                }

                var elapsedTime = Time.time - _lastStepTime;
                _lastStepTime = Time.time;
                // The speed comes from the next point's tags and is 0 if no speed parameter
                // matches. Time scales above 1 multiply the step again. For example, speed 2,
                // elapsed 0.02, time scale 1 and bonus 1.5 give a step of 0.06.
                var step = CurrentState.GetSpeedForTags(nextWaypoint.Tags) * elapsedTime * (Time.timeScale > 1f ? Time.timeScale : 1f) * _resultSpeedBonus;
                // The new point is shifted back by the waypoint's RelativePosition before it is
                // given to the transform.
                var newPosition = Vector3.MoveTowards(Waypoint.Position, nextWaypoint.Position, step) - Waypoint.RelativePosition;

                if (_animator != null)
                {
                    var facingDirection = nextWaypoint.Position - Waypoint.Position;
                
                    // Near the next point, facing blends toward the point after it. With both
                    // radii 0.5 the blend starts at a distance of 1.5: a distance of 1.25 gives
                    // progress 0.5, halfway between the two, and 1.0 gives 0, facing the point
                    // after fully.
                    if (nextNextWaypoint != null && (distanceToNextWaypoint < Waypoint.ToleranceRadius * 2f + nextWaypoint.ToleranceRadius))
                    {
                        var progress = (distanceToNextWaypoint - Waypoint.ToleranceRadius - nextWaypoint.ToleranceRadius) / Waypoint.ToleranceRadius;
                        facingDirection = Vector3.Lerp(nextNextWaypoint.Position, nextWaypoint.Position, progress) - Waypoint.Position;
                    }
                
                    // The first tick after a reset snaps to the target direction.
                    if (_resetRotationPoint)
                    {
                        _resetRotationPoint = false;
                        _currentRotationPoint = facingDirection;
                    }
                    else
                    {
                        // Each later tick moves the facing 20 percent of the way toward the target
                        // direction, which smooths turns.
                        _currentRotationPoint = Vector3.Lerp(_currentRotationPoint, facingDirection, 0.2f);
                    }

                    if (!string.IsNullOrEmpty(_animatorVelocityXParameter))
                        _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorVelocityXParameter), _currentRotationPoint.x);
                
                    if (!string.IsNullOrEmpty(_animatorVelocityYParameter))
                        _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorVelocityYParameter), _currentRotationPoint.y);

                    // A tag parameter is set to 1 only when the next point carries that tag and
                    // the last reached point either carries it too or does not exist; otherwise it
                    // is set to 0.
                    foreach (var animatorParameter in _animatorParametersForTags)
                    {
                        if (nextWaypoint.Tags.HasIntersection(animatorParameter.Yield()))
                        {
                            if (LastReachedWaypoint != null && !LastReachedWaypoint.Tags.HasIntersection(animatorParameter.Yield()))
                            {
                                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(animatorParameter), 0f);
                            }
                            else
                            {
                                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(animatorParameter), 1f);
                            }
                        }
                        else
                        {
                            _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(animatorParameter), 0f);
                        }
                    }
                
                }
                // Measured against the transform's actual position before the move.
                LastMoveVector = newPosition - transform.position;
                transform.position = newPosition;
                // Dispatched on every tick in which the transform moves.
                SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerComponentEvent(RunnerComponentEventType.Moved, this));
                yield return waitForSeconds;
            }
        }
    }
}
