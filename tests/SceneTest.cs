using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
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
using Xunit;
using static UnityEngine.EngineStandIn;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belmera.Game.Tests
{
    /// <summary>
    /// Base of the tests: plays the engine's part with a fresh scene holding the scene singletons,
    /// and builds level objects as the scene loader would.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected SceneTest()
        {
            Reset();
            Build("Events", Vector3.zero, gameObject => gameObject.AddComponent<EventManager>());
            Level = Build("Level", Vector3.zero, gameObject => gameObject.AddComponent<Level.Level>()).GetComponent<Level.Level>();
            Build("Road", Vector3.zero, gameObject => gameObject.AddComponent<Road.Road>());
            Build("Tasks", Vector3.zero, gameObject => gameObject.AddComponent<TaskManager>());
            Build("Cache", Vector3.zero, gameObject => gameObject.AddComponent<PrefabsCache>());
        }

        protected Level.Level Level { get; }
        protected static Road.Road Road => Game.Road.Road.Instance;

        public void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Builds an object inactive, lets the setup add its components and fields, then activates
        /// it, as a scene or prefab is loaded.
        /// </summary>
        protected static GameObject Build(string name, Vector3 position, Action<GameObject> setup, bool active = true)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.transform.position = position;
            setup(gameObject);
            gameObject.SetActive(active);
            return gameObject;
        }

        protected static T Add<T>(GameObject gameObject, params (string Name, object Value)[] fields) where T : Component
        {
            return SetFields(gameObject.AddComponent<T>(), fields);
        }

        /// <summary>
        /// Adds a component with its states, each state given as its fields.
        /// </summary>
        protected static TComponent AddWithStates<TComponent, TState>(GameObject gameObject, params TState[] states) where TComponent : Component
        {
            return Add<TComponent>(gameObject, ("_states", new List<TState>(states)));
        }

        /// <summary>
        /// A component state of the given type serving the named level object states.
        /// </summary>
        protected static TState ComponentState<TState>(object stateType, string[] levelObjectStates, params (string Name, object Value)[] fields)
        {
            var state = Create<TState>(("_stateType", stateType), ("_levelObjectStates", new List<string>(levelObjectStates)));
            return SetFields(state, fields);
        }

        protected static LevelObject.LevelObject AddLevelObject(GameObject gameObject, string startState, params LevelObjectState[] states)
        {
            return Add<LevelObject.LevelObject>(gameObject, ("_startStateName", startState), ("_states", new List<LevelObjectState>(states)));
        }

        protected static LevelObjectState State(string name, List<Task> tasks = null, params TriggeredStateTransition[] transitions)
        {
            return Create<LevelObjectState>(("_name", name), ("_tasks", tasks ?? new List<Task>()),
                ("_transitions", new List<TriggeredStateTransition>(transitions)));
        }

        protected static TriggeredStateTransition Transition(BaseTrigger trigger, string targetState, GameObject target = null, Vector3 offset = default)
        {
            return Create<TriggeredStateTransition>(("_trigger", trigger), ("_states", new List<StateTransitionDescription>
            {
                Create<StateTransitionDescription>(("_targetStateName", targetState), ("_targetLevelObject", target), ("_transformOffset", offset))
            }));
        }

        /// <summary>
        /// A trigger asset counting events of the given subtype.
        /// </summary>
        protected static T Trigger<T>(object eventType, int neededCount = 1, TriggerWithLevelObjectType targetType = TriggerWithLevelObjectType.Any,
            params (string Name, object Value)[] fields) where T : BaseTrigger
        {
            var trigger = Create<T>(("_eventType", eventType), ("_neededCount", neededCount));
            if (trigger is ITriggerWithLevelObject)
            {
                SetField(trigger, "_targetType", targetType);
            }

            return SetFields(trigger, fields);
        }

        protected static T Waypoint<T>(Vector3 relativePosition, float toleranceRadius = 0.1f, params string[] tags) where T : AbstractWaypoint
        {
            return Create<T>(("_tags", Tags(tags)), ("_relativePosition", relativePosition), ("_toleranceRadius", toleranceRadius));
        }

        protected static TagCollection Tags(params string[] tags)
        {
            return Create<TagCollection>(("_tags", new List<string>(tags)));
        }

        /// <summary>
        /// Road points at the given positions with the given tags, linked in both directions as
        /// the pairs of indices say.
        /// </summary>
        protected static List<WaypointObject> BuildRoad(Vector3[] positions, (int From, int To)[] links, Func<int, string[]> tags)
        {
            var points = new List<WaypointObject>();
            for (var i = 0; i < positions.Length; i++)
            {
                var gameObject = new GameObject($"Road point {i}");
                gameObject.SetActive(false);
                gameObject.transform.position = positions[i];
                points.Add(Add<WaypointObject>(gameObject, ("_tags", Tags(tags(i))), ("_neighborWaypointObjects", new List<WaypointObject>())));
            }

            foreach (var (from, to) in links)
            {
                points[from].NeighborWaypointObjects.Add(points[to]);
                points[to].NeighborWaypointObjects.Add(points[from]);
            }

            points.ForEach(point => point.gameObject.SetActive(true));
            return points;
        }

        /// <summary>
        /// A straight road of points one unit apart along x; the first is also tagged "base".
        /// </summary>
        protected static List<WaypointObject> BuildStraightRoad(int length)
        {
            var positions = new Vector3[length];
            var links = new (int, int)[length - 1];
            for (var i = 0; i < length; i++)
            {
                positions[i] = new Vector3(i, 0);
                if (i > 0) links[i - 1] = (i - 1, i);
            }

            return BuildRoad(positions, links, i => i == 0 ? new[] { "road", "base" } : new[] { "road" });
        }

        /// <summary>
        /// A worker standing on the road at the position, running at speed 2 on "road". It waits
        /// in "Idle", goes to "ToWork" when it receives a task and back to "Idle" when the task is
        /// complete or cancelled.
        /// </summary>
        protected static LevelObject.LevelObject BuildWorker(string name, Vector3 position, WorkerResource resource, params string[] tags)
        {
            return Build(name, position, gameObject =>
            {
                AddLevelObject(gameObject, "Idle",
                    State("Idle", null, Transition(WorkerTrigger(WorkerComponentEventType.TaskRecieved), "ToWork")),
                    State("ToWork", null, Transition(WorkerTrigger(WorkerComponentEventType.TaskComplete), "Idle"),
                        Transition(WorkerTrigger(WorkerComponentEventType.TaskCancelled), "Idle")));
                SetField(gameObject.GetComponent<LevelObject.LevelObject>(), "_tags", Tags(tags));
                AddWithStates<RunnerWaypointComponent, RunnerWaypointComponentState>(gameObject,
                    ComponentState<RunnerWaypointComponentState>(AbstractWaypointsComponentStateType.AnyOfThem, new[] { "Idle", "ToWork" },
                        ("_basePointTagCollection", Tags("base")), ("_waypoint", Waypoint<RunnerWaypoint>(Vector3.zero, 0.1f, "road"))));
                AddWithStates<RunnerComponent, RunnerComponentState>(gameObject,
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Idle" }, ("_speedParameters", RoadSpeed())),
                    ComponentState<RunnerComponentState>(RunnerStateType.Task, new[] { "ToWork" }, ("_speedParameters", RoadSpeed())));
                AddWithStates<WorkerComponent, WorkerComponentState>(gameObject,
                    ComponentState<WorkerComponentState>(WorkerComponentStateType.Active, new[] { "Idle", "ToWork" }, ("_resource", resource)));
            }).GetComponent<LevelObject.LevelObject>();
        }

        protected static List<RunnerComponentStateSpeedParameter> RoadSpeed(float speed = 2f)
        {
            return new List<RunnerComponentStateSpeedParameter>
            {
                Create<RunnerComponentStateSpeedParameter>(("_speed", speed), ("_tags", Tags("road")))
            };
        }

        private static WorkerComponentTrigger WorkerTrigger(WorkerComponentEventType eventType)
        {
            return Trigger<WorkerComponentTrigger>(eventType, 1, TriggerWithLevelObjectType.TriggerOwner);
        }

        /// <summary>
        /// A work site whose state "Built" offers the tasks, with work spots at the offsets from
        /// it; a site must reach a "base" road point not to count as blocked.
        /// </summary>
        protected static LevelObject.LevelObject BuildWorkSite(string name, Vector3 position, List<Task> tasks, params Vector3[] workSpots)
        {
            return Build(name, position, gameObject =>
            {
                AddLevelObject(gameObject, "Built", State("Built", tasks));
                var waypoints = new List<WorkWaypoint>();
                foreach (var spot in workSpots)
                {
                    waypoints.Add(Waypoint<WorkWaypoint>(spot, 0.1f, "road"));
                }

                AddWithStates<WorkWaypointComponent, WorkWaypointComponentState>(gameObject,
                    ComponentState<WorkWaypointComponentState>(AbstractWaypointsComponentStateType.AnyOfThem, new[] { "Built" },
                        ("_possibleWayTags", Tags("road")), ("_basePointTagCollection", Tags("base")), ("_waypoints", waypoints)));
            }).GetComponent<LevelObject.LevelObject>();
        }

        protected static Task TaskAsset(params (Resource Resource, int Count)[] costs)
        {
            var taskCosts = new List<TaskCost>();
            foreach (var (resource, count) in costs)
            {
                taskCosts.Add(Create<TaskCost>(("_resource", resource), ("_resourceCount", count)));
            }

            return Create<Task>(("_taskCostsNew", taskCosts));
        }

        /// <summary>
        /// Records every event of the type dispatched from now on.
        /// </summary>
        protected static List<T> Record<T>()
        {
            var events = new List<T>();
            EventManager.Instance.AddEventListener<T>(events.Add);
            return events;
        }
    }
}
