/*
 * Builds a tiny scene entirely in code and drives it tick by tick. Resource and task assets come
 * first, then the scene singletons, a five-point road, and the sawmill, house and worker, each
 * configured while inactive. Listen hooks print handlers onto the event bus, and three of them
 * write the static fields the main loop reads: _task from TaskQueued, and _taskStarted and
 * _taskComplete from worker events. The loop queues the house task once the level holds 3 wood. It
 * completes the task as soon as the worker reports it started, and stops when the worker reports
 * completion or the tick limit runs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Game.Road;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Tags;
using UnityEngine;
using static UnityEngine.EngineStandIn;

namespace Belmera.Example
{
    /// <summary>
    /// Plays the engine's part for one small level built in code: a sawmill makes wood, a house
    /// offers a task that costs wood and one worker, and a worker on the road takes it.
    /// </summary>
    public static class Program
    {
        private static Level _level;
        private static Resource _wood;
        /// <summary>
        /// Filled by the TaskQueued listener, not by AddTask's return value, and cleared by the
        /// loop once it has completed the task. While it is non-null the loop queues nothing new.
        /// </summary>
        private static TaskInQueue _task;
        /// <summary>
        /// Both flags are latched true by the worker listener and never reset, so the loop sees a
        /// start or completion even if later events carry other subtypes.
        /// </summary>
        private static bool _taskStarted;
        private static bool _taskComplete;

        public static void Main()
        {
            // With the invariant culture, Print output such as Time.time and positions uses a dot
            // as the decimal separator on every machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _wood = Create<Resource>();
            _wood.name = "wood";
            var workers = Create<WorkerResource>();
            workers.name = "workers";
            // The cost is 3 wood and 1 worker; the 3 is the same threshold the loop checks before
            // it queues this task.
            var buildTask = Create<Task>(("_taskCostsNew", new List<TaskCost> { Cost(_wood, 3), Cost(workers, 1) }));
            buildTask.name = "build the house";

            // The singletons are built before any level object and before Listen, so
            // EventManager.Instance and TaskManager.Instance resolve to these objects.
            Build("Events", Vector3.zero, gameObject => gameObject.AddComponent<EventManager>());
            Build("Level", Vector3.zero, gameObject => _level = gameObject.AddComponent<Level>());
            Build("Road", Vector3.zero, gameObject => gameObject.AddComponent<Road>());
            Build("Tasks", Vector3.zero, gameObject => gameObject.AddComponent<TaskManager>());
            Build("Cache", Vector3.zero, gameObject => gameObject.AddComponent<PrefabsCache>());
            // Makes road points at x = 0, 1, 2, 3 and 4. Only point 0 carries the "base" tag that
            // the house and worker name as their base point.
            BuildRoad(5);

            Build("Sawmill", new Vector3(0, 2), gameObject =>
            {
                // The sawmill has a single state, Working, and its producer is active only in that
                // state, adding wood to the level continuously.
                LevelObjectWithStates(gameObject, "Working", State("Working"));
                SetFields(gameObject.AddComponent<ResourceValueProducerComponent>(), ("_states", new List<ResourceValueProducerComponentState>
                {
                    Create<ResourceValueProducerComponentState>(("_stateType", BaseProducerComponentStateType.ContinuousProducing),
                        ("_levelObjectStates", Names("Working")), ("_time", 1f),
                        ("_resourceValues", new List<ResourceValue> { Create<ResourceValue>(("_resource", _wood), ("_count", 1f)) }))
                }));
            });

            var house = Build("House", new Vector3(4, 1), gameObject =>
            {
                // The house stays in Built, the state that lists buildTask. Its work spot lies 0.5
                // below the house at (4, 0.5), near road point 4 at (4, 0).
                LevelObjectWithStates(gameObject, "Built", State("Built", buildTask));
                SetFields(gameObject.AddComponent<WorkWaypointComponent>(), ("_states", new List<WorkWaypointComponentState>
                {
                    Create<WorkWaypointComponentState>(("_levelObjectStates", Names("Built")), ("_possibleWayTags", Tags("road")),
                        ("_basePointTagCollection", Tags("base")),
                        ("_waypoints", new List<WorkWaypoint> { Waypoint<WorkWaypoint>(new Vector3(0, -0.5f)) }))
                }));
            });

            Build("Worker", Vector3.zero, gameObject =>
            {
                // The worker starts Idle, moves to ToWork on its own TaskRecieved event, and
                // returns to Idle on TaskComplete.
                LevelObjectWithStates(gameObject, "Idle",
                    State("Idle", null, Transition(WorkerComponentEventType.TaskRecieved, "ToWork")),
                    State("ToWork", null, Transition(WorkerComponentEventType.TaskComplete, "Idle")));
                // The runner waypoint sits at the worker's own position, the origin, which is road
                // point 0, the base.
                SetFields(gameObject.AddComponent<RunnerWaypointComponent>(), ("_states", new List<RunnerWaypointComponentState>
                {
                    Create<RunnerWaypointComponentState>(("_levelObjectStates", Names("Idle", "ToWork")), ("_basePointTagCollection", Tags("base")),
                        ("_waypoint", Waypoint<RunnerWaypoint>(Vector3.zero)))
                }));
                // One speed list is shared by both runner states, so the worker moves at speed 2
                // on road-tagged ways whether idle or on a task.
                var speeds = new List<RunnerComponentStateSpeedParameter>
                {
                    Create<RunnerComponentStateSpeedParameter>(("_speed", 2f), ("_tags", Tags("road")))
                };
                SetFields(gameObject.AddComponent<RunnerComponent>(), ("_states", new List<RunnerComponentState>
                {
                    Create<RunnerComponentState>(("_stateType", RunnerStateType.Idle), ("_levelObjectStates", Names("Idle")), ("_speedParameters", speeds)),
                    Create<RunnerComponentState>(("_stateType", RunnerStateType.Task), ("_levelObjectStates", Names("ToWork")), ("_speedParameters", speeds))
                }));
                // The worker is active in both states and is linked to the workers resource that
                // the task's worker cost names.
                SetFields(gameObject.AddComponent<WorkerComponent>(), ("_states", new List<WorkerComponentState>
                {
                    Create<WorkerComponentState>(("_stateType", WorkerComponentStateType.Active), ("_levelObjectStates", Names("Idle", "ToWork")), ("_resource", workers))
                }));
            });

            // Listeners are added before the first tick so that no production or task event is
            // missed.
            Listen();
            // The cap is 1500 ticks of 0.02, which is 30 in all, in case the task never completes.
            for (var frame = 0; frame < 1500 && !_taskComplete; frame++)
            {
                Tick(0.02f);
                // The level's wood count is checked every tick. For example, once the third wood
                // is counted, the task is queued on the house's LevelObject.
                if (_task == null && _level.GetResourceCount(_wood) >= 3)
                {
                    TaskManager.Instance.AddTask(house.GetComponent<LevelObject>(), buildTask);
                    Print($"costs booked: level has {_level.GetResourceCount(_wood)} wood");
                }

                // Completion is forced the first tick after the worker reports TaskStarted.
                // Clearing _task stops CompleteTask from being called again on the same entry.
                if (_taskStarted && _task != null)
                {
                    TaskManager.Instance.CompleteTask(_task);
                    _task = null;
                }
            }

            Print($"resources left: {_level.GetResourceCount(_wood)} wood, {_level.GetResourceCount(workers)} workers");
        }

        private static void Listen()
        {
            var events = EventManager.Instance;
            // The level's wood count is read inside the handler, so the printed value is the count
            // at the moment of production.
            events.AddEventListener<ResourceValueProducerComponentEvent>(e => Print($"{e.Target.name} produced wood, level has {_level.GetResourceCount(_wood)}"));
            events.AddEventListener<TaskInQueueEvent>(e =>
            {
                // Only TaskQueued stores the queued entry for the loop; every other task subtype
                // is just printed.
                if (e.EventSubtype == TaskManagerEventType.TaskQueued)
                {
                    _task = e.Target;
                    Print($"task '{e.Target.Task.name}' queued at {e.Target.Target.name}: costs {string.Join(", ", e.Target.ResourceCosts.ConvertAll(c => $"{c.ResourceCount} {c.Resource.name}"))} and " +
                          $"{string.Join(", ", e.Target.WorkerCosts.ConvertAll(c => $"{c.ResourceCount} of {c.Resource.name}"))}");
                }
                else
                {
                    Print($"task '{e.Target.Task.name}' {e.EventSubtype}");
                }
            });
            events.AddEventListener<WorkerComponentEvent>(e =>
            {
                // The assignment is an OR, so a later event with another subtype cannot clear a
                // flag that is already set.
                _taskStarted |= e.EventSubtype == WorkerComponentEventType.TaskStarted;
                _taskComplete |= e.EventSubtype == WorkerComponentEventType.TaskComplete;
                Print($"{e.Target.name}: {e.EventSubtype}");
            });
            events.AddEventListener<LevelObjectEvent>(e =>
            {
                // Only state changes of the object named "Worker" are printed; the sawmill's and
                // house's state events are ignored.
                if (e.EventSubtype == LevelObjectEventType.StateChanged && e.Target.name == "Worker")
                {
                    Print($"Worker switched to state {e.Target.CurrentStateName}");
                }
            });
            events.AddEventListener<RunnerComponentEvent>(e =>
            {
                var runner = e.Target;
                // Runner subtypes other than these three fall through and print nothing.
                switch (e.EventSubtype)
                {
                    case RunnerComponentEventType.StartRunning:
                        Print($"{runner.name} runs from {runner.transform.position} to {runner.TargetWaypoint.Position}");
                        break;
                    case RunnerComponentEventType.WaypointReached:
                        Print($"{runner.name} passed the road point at {runner.LastReachedWaypoint.Position}");
                        break;
                    case RunnerComponentEventType.CompleteRunning:
                        Print($"{runner.name} arrived at {runner.transform.position}");
                        break;
                }
            });
        }

        private static void Print(string text)
        {
            // Time is right-aligned in five characters with two decimals, so 1.5 prints as "[
            // 1.50s]".
            Console.WriteLine($"[{Time.time,5:F2}s] {text}");
        }

        private static GameObject Build(string name, Vector3 position, Action<GameObject> setup)
        {
            var gameObject = new GameObject(name);
            // The object stays inactive while setup adds and configures components. Unity defers
            // Awake on inactive objects, so each component wakes with its fields already set.
            gameObject.SetActive(false);
            gameObject.transform.position = position;
            setup(gameObject);
            gameObject.SetActive(true);
            return gameObject;
        }

        /// <summary>
        /// A straight road of points one unit apart along x, each linked to the next; the first is
        /// the base that work spots and workers must reach not to count as blocked.
        /// </summary>
        private static void BuildRoad(int length)
        {
            var points = new List<WaypointObject>();
            for (var i = 0; i < length; i++)
            {
                var gameObject = new GameObject($"Road point {i}");
                // Each point stays inactive until its neighbours are linked, so no point wakes
                // with an empty neighbour list.
                gameObject.SetActive(false);
                gameObject.transform.position = new Vector3(i, 0);
                points.Add(SetFields(gameObject.AddComponent<WaypointObject>(), ("_tags", i == 0 ? Tags("road", "base") : Tags("road"))));
            }

            // Links are made in a second pass because a point's next neighbour does not exist yet
            // during the first. With length 5, point 0 links to [1], point 2 to [1, 3], and point
            // 4 to [3].
            for (var i = 0; i < length; i++)
            {
                var neighbors = new List<WaypointObject>();
                if (i > 0) neighbors.Add(points[i - 1]);
                if (i < length - 1) neighbors.Add(points[i + 1]);
                points[i].NeighborWaypointObjects = neighbors;
            }

            points.ForEach(point => point.gameObject.SetActive(true));
        }

        private static void LevelObjectWithStates(GameObject gameObject, string startState, params LevelObjectState[] states)
        {
            SetFields(gameObject.AddComponent<LevelObject>(), ("_startStateName", startState), ("_states", new List<LevelObjectState>(states)));
        }

        private static LevelObjectState State(string name, Task task = null, TriggeredStateTransition transition = null)
        {
            // A missing task or transition becomes an empty list rather than null.
            return Create<LevelObjectState>(("_name", name), ("_tasks", task == null ? new List<Task>() : new List<Task> { task }),
                ("_transitions", transition == null ? new List<TriggeredStateTransition>() : new List<TriggeredStateTransition> { transition }));
        }

        /// <summary>
        /// A transition of the worker itself, taken on its own worker event.
        /// </summary>
        private static TriggeredStateTransition Transition(WorkerComponentEventType eventType, string targetState)
        {
            // A needed count of 1 means the first matching worker event fires the transition.
            // TriggerOwner limits the trigger to events from the object that owns the state.
            var trigger = Create<WorkerComponentTrigger>(("_eventType", eventType), ("_neededCount", 1), ("_targetType", TriggerWithLevelObjectType.TriggerOwner));
            return Create<TriggeredStateTransition>(("_trigger", (BaseTrigger)trigger),
                ("_states", new List<StateTransitionDescription> { Create<StateTransitionDescription>(("_targetStateName", targetState)) }));
        }

        private static T Waypoint<T>(Vector3 relativePosition) where T : AbstractWaypoint
        {
            // Both waypoint kinds use the road tag and a tolerance radius of 0.1 around the
            // relative point.
            return Create<T>(("_tags", Tags("road")), ("_relativePosition", relativePosition), ("_toleranceRadius", 0.1f));
        }

        private static TaskCost Cost(Resource resource, int count)
        {
            return Create<TaskCost>(("_resource", resource), ("_resourceCount", count));
        }

        private static TagCollection Tags(params string[] tags)
        {
            return Create<TagCollection>(("_tags", new List<string>(tags)));
        }

        private static List<string> Names(params string[] names)
        {
            return new List<string>(names);
        }
    }
}
