/*
 * Exercises level-object transitions driven by triggers. It covers counting task-manager events up
 * to a threshold, filtering them by the object that raised them, disarming a transition on leaving
 * its state, and triggers that judge a worker's held task or whether a task can be afforded. The
 * LevelObject helper builds an object in "Idle" whose optional trigger takes it to "Done", so most
 * tests read their outcome from CurrentStateName. TaskManager.Instance.AddTask raises the task
 * events these triggers count.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class TriggerTests : SceneTest
    {
        [Fact]
        public void TransitionSwitchesAndMovesItsTargetOnceTheTriggerCountIsReached()
        {
            var build = TaskAsset();
            var other = TaskAsset();
            var door = LevelObject("Door", null);
            // The trigger needs two TaskQueued events for the build task, coming from any object.
            // The transition it arms sits on the lever but targets the door, which it switches to
            // "Done" and moves to (0,1).
            var trigger = Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, 2, TriggerWithLevelObjectType.Any,
                ("_possibleTasks", new List<Task> { build }));
            var lever = Build("Lever", Vector3.zero, gameObject => AddLevelObject(gameObject, "Idle",
                State("Idle", null, Transition(trigger, "Done", door.gameObject, new Vector3(0, 1))))).GetComponent<LevelObject.LevelObject>();
            var farm = LevelObject("Farm", null);
            var mill = LevelObject("Mill", null);
            Tick(0.02f);
            var handlerEvents = Record<TriggerHandlerEvent>();

            // A task outside the trigger's list does not count.
            TaskManager.Instance.AddTask(farm, other);
            // The first matching task brings the count to one of two, so the door has not switched
            // yet.
            TaskManager.Instance.AddTask(farm, build);
            Assert.Equal("Idle", door.CurrentStateName);
            TaskManager.Instance.AddTask(mill, build);

            // Each counted event raises an update, reaching the count also raises a completion,
            // and the farm's other task adds nothing.
            Assert.Equal(new[] { TriggerHandlerEventType.TriggerHandlerUpdate, TriggerHandlerEventType.TriggerHandlerUpdate,
                TriggerHandlerEventType.TriggerHandlerComplete }, handlerEvents.ConvertAll(e => e.EventSubtype));
            Assert.Equal("Done", door.CurrentStateName);
            Assert.Equal(new Vector3(0, 1), door.transform.position);
            // The lever that holds the transition stays in "Idle"; only its target changes.
            Assert.Equal("Idle", lever.CurrentStateName);
        }

        [Fact]
        public void ReenteredStateArmsItsTransitionOnlyOnce()
        {
            var door = LevelObject("Door", null);
            // With only the event type given, a single TaskQueued from the lever is enough to fire
            // this trigger, as the assertion below shows.
            var trigger = Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued);
            var lever = Build("Lever", Vector3.zero, gameObject => AddLevelObject(gameObject, "Idle",
                State("Idle", null, Transition(trigger, "Done", door.gameObject, new Vector3(0, 1))), State("Away"))).GetComponent<LevelObject.LevelObject>();
            Tick(0.02f);

            // Leaving a state disarms its transitions, so coming back does not arm them twice.
            lever.CurrentStateName = "Away";
            lever.CurrentStateName = "Idle";
            TaskManager.Instance.AddTask(lever, TaskAsset());

            Assert.Equal(new Vector3(0, 1), door.transform.position);
        }

        [Fact]
        public void TargetTypesCountOnlyTheEventsOfTheObjectsTheyName()
        {
            var task = TaskAsset();
            // Both sites share one owner trigger asset, yet each counts only its own tasks.
            var own = Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, 1, TriggerWithLevelObjectType.TriggerOwner);
            // Prefab ids 7 and 8 and instance ids 70 and 80 are what the Deprecated-type triggers
            // below use to pick out the farm or the mill.
            var farm = LevelObject("Farm", own, 7, 70, "farm");
            var mill = LevelObject("Mill", own, 8, 80, "mill");
            var byTags = LevelObject("ByTags", Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, 1,
                TriggerWithLevelObjectType.LevelObjectWithTags, ("_targetTags", Tags("mill"))));
            var byPrefab = LevelObject("ByPrefab", Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, 1,
                TriggerWithLevelObjectType.Deprecated, ("_targetPrefabId", 7)));
            // A chosen instance id wins over the prefab id.
            var byInstance = LevelObject("ByInstance", Trigger<TaskTrigger>(TaskManagerEventType.TaskQueued, 1,
                TriggerWithLevelObjectType.Deprecated, ("_targetPrefabId", 7), ("_targetInstanceId", 80)));
            var all = new[] { farm, mill, byTags, byPrefab, byInstance };
            Tick(0.02f);

            TaskManager.Instance.AddTask(farm, task);
            // After the farm's task, the farm fires through its own trigger. The mill does not,
            // though it shares the asset. ByTags waits for a "mill" object, byPrefab matches
            // prefab 7, and byInstance waits for instance 80.
            Assert.Equal(new[] { "Done", "Idle", "Idle", "Done", "Idle" }, Array.ConvertAll(all, o => o.CurrentStateName));
            TaskManager.Instance.AddTask(mill, task);
            // The mill's task then completes every remaining trigger, including the mill's own and
            // byInstance's.
            Assert.Equal(new[] { "Done", "Done", "Done", "Done", "Done" }, Array.ConvertAll(all, o => o.CurrentStateName));
        }

        [Fact]
        public void WorkerTriggerJudgesTheTaskTheWorkerHoldsAtTheEndOfTheFrame()
        {
            var workers = Create<WorkerResource>();
            BuildStraightRoad(5);
            // The task needs one worker resource, and the site is the only place that offers it.
            var task = TaskAsset((workers, 1));
            var site = BuildWorkSite("Site", new Vector3(4, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            var worker = BuildWorker("Worker", Vector3.zero, workers);
            Tick(0.02f);

            // Sent to work with empty hands: the TaskCancelled transition counts it, but only once
            // the frame ends.
            worker.CurrentStateName = "ToWork";
            Assert.Equal("ToWork", worker.CurrentStateName);
            Tick(0.02f);
            Assert.Equal("Idle", worker.CurrentStateName);

            // Once the site has the task queued, a tick finds the worker back in "ToWork".
            TaskManager.Instance.AddTask(site, task);
            Tick(0.02f);
            Assert.Equal("ToWork", worker.CurrentStateName);
            // Back to idle while holding the task: the TaskRecieved transition counts the held task.
            worker.CurrentStateName = "Idle";
            Tick(0.02f);
            Assert.Equal("ToWork", worker.CurrentStateName);
        }

        [Fact]
        public void TaskAvailableTriggerCompletesOnceATaggedObjectCanAffordTheTask()
        {
            var wood = Create<Resource>();
            BuildStraightRoad(5);
            var task = TaskAsset((wood, 3));
            var house = BuildWorkSite("House", new Vector3(4, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            // Tags are read only when the trigger checks, so they may be set on the built site.
            SetField(house, "_tags", Tags("house"));
            // The trigger completes once an object tagged "house" can afford the task's three
            // wood.
            var trigger = Create<TaskAvailableTrigger>(("_targetLevelObjectTags", Tags("house")), ("_task", task));
            var watcher = LevelObject("Watcher", trigger);

            // Armed before the level has started, when no check is made.
            watcher.CurrentStateName = "Idle";
            // Two wood is one short of three, so even after a tick the watcher stays idle.
            Level.ModifyResourceCount(wood, 2);
            Tick(0.02f);
            Assert.Equal("Idle", watcher.CurrentStateName);
            // The third wood completes the trigger at once, with no further tick needed.
            Level.ModifyResourceCount(wood, 1);

            Assert.Equal("Done", watcher.CurrentStateName);
        }

        /// <summary>
        /// A level object in "Idle" whose trigger, if any, takes it to "Done".
        /// </summary>
        private static LevelObject.LevelObject LevelObject(string name, BaseTrigger trigger, int prefabId = 0, int instanceId = 0, params string[] tags)
        {
            return Build(name, Vector3.zero, gameObject =>
            {
                // Without a trigger, "Idle" has no transition, so the object never leaves it.
                var idle = trigger == null ? State("Idle") : State("Idle", null, Transition(trigger, "Done"));
                SetFields(AddLevelObject(gameObject, "Idle", idle, State("Done")),
                    ("_prefabId", prefabId), ("_instanceId", instanceId), ("_tags", Tags(tags)));
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
