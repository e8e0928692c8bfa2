/*
 * Checks that a level completes only once every plain and cancelable condition is complete,
 * driving the task manager by adding, cancelling and completing tasks at a built site. Each test
 * sets the level's condition lists by field, ticks once so the level starts, and only then fires
 * task events. The recorded task events let a test pick a queued task by index, and the recorded
 * level and condition events let it check their order. Condition builds a condition whose task
 * trigger counts one event, and Start installs one condition of each kind before the first tick.
 */
using System.Collections.Generic;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class LevelConditionTests : SceneTest
    {
        /// <summary>
        /// One task asset per test instance, so a cancelable condition's possible tasks can name
        /// the same task that is later queued.
        /// </summary>
        private readonly Task _task = TaskAsset();

        [Fact]
        public void LevelCompletesOnlyWhenAllConditionsAre()
        {
            var queued = Condition<LevelCondition>(TaskManagerEventType.TaskQueued);
            var completed = Condition<LevelCondition>(TaskManagerEventType.TaskComplete);
            SetField(Level, "_levelConditions", new List<LevelCondition> { queued, completed });
            var site = Site();
            var tasks = Record<TaskInQueueEvent>();
            var levelEvents = Record<LevelEvent>();
            // The tick starts the level, which raises the Start event expected before Complete.
            Tick(0.02f);

            TaskManager.Instance.AddTask(site, _task);
            Assert.True(queued.IsComplete);
            Assert.False(Level.Complete);
            // tasks[0] is the event of the task just added; completing it meets the second
            // condition, the last one still open.
            TaskManager.Instance.CompleteTask(tasks[0].Target);

            Assert.True(Level.Complete);
            Assert.Equal(new[] { LevelEventType.Start, LevelEventType.Complete }, levelEvents.ConvertAll(e => e.EventSubtype));
        }

        [Fact]
        public void CancelledConditionRevertsAndMustBeEarnedAgainBeforeTheLevelCompletes()
        {
            // A second task outside the possible tasks list, so queueing it does not earn the
            // cancelable condition.
            var other = TaskAsset();
            // Queueing the main task earns the condition, cancelling any task takes it back.
            var queued = Condition<CancelableLevelCondition>(TaskManagerEventType.TaskQueued, ("_possibleTasks", new List<Task> { _task }));
            SetField(queued, "_cancelTrigger", Trigger<TaskTrigger>(TaskManagerEventType.TaskCancelled));
            var completed = Condition<LevelCondition>(TaskManagerEventType.TaskComplete);
            var tasks = Record<TaskInQueueEvent>();
            var conditionEvents = Record<LevelConditionEvent>();
            var site = Start(completed, queued);

            TaskManager.Instance.AddTask(site, _task);
            TaskManager.Instance.CancelTask(tasks[0].Target);
            TaskManager.Instance.AddTask(site, other);
            // Index 2 is the third recorded task event, after the one for the first add and the
            // one for the cancel.
            TaskManager.Instance.CompleteTask(tasks[2].Target);
            Assert.True(completed.IsComplete);
            // The plain condition is met but the cancelable one was taken back, so the level still
            // waits.
            Assert.False(Level.Complete);
            // Queueing the main task again earns the condition back, and the level completes.
            TaskManager.Instance.AddTask(site, _task);

            Assert.True(Level.Complete);
            Assert.Equal(new[]
            {
                LevelConditionEventType.Update, LevelConditionEventType.Complete, LevelConditionEventType.Update,
                LevelConditionEventType.CancelComplete, LevelConditionEventType.Update, LevelConditionEventType.Complete
            }, conditionEvents.FindAll(e => e.Target == queued).ConvertAll(e => e.EventSubtype));
            // Progress is kept once the condition is complete.
            Assert.Equal(1, queued.CurrentCount);
        }

        [Fact]
        public void ConditionNeedingTwoEventsStaysCompleteOnFurtherOnes()
        {
            // Needs two queued tasks; the third still counts, so CurrentCount reaches 3 and the
            // condition stays complete.
            var queued = Condition<CancelableLevelCondition>(TaskManagerEventType.TaskQueued, ("_neededCount", 2));
            var completed = Condition<LevelCondition>(TaskManagerEventType.TaskComplete);
            var tasks = Record<TaskInQueueEvent>();
            var site = Start(completed, queued);

            for (var i = 0; i < 3; i++)
            {
                TaskManager.Instance.AddTask(site, TaskAsset());
            }

            Assert.True(queued.IsComplete);
            Assert.Equal(3, queued.CurrentCount);
            // Completing any queued task meets the plain condition, the last one open.
            TaskManager.Instance.CompleteTask(tasks[0].Target);
            Assert.True(Level.Complete);
        }

        /// <summary>
        /// A condition counting one task event, the trigger given as its fields.
        /// </summary>
        private static T Condition<T>(TaskManagerEventType eventType, params (string Name, object Value)[] triggerFields) where T : LevelCondition
        {
            // The trigger counts a single event of the given type; extra named fields such as
            // _possibleTasks are set on the trigger, not on the condition.
            return Create<T>(("_trigger", Trigger<TaskTrigger>(eventType, 1, default, triggerFields)));
        }

        /// <summary>
        /// Starts the level with the plain condition and the cancelable one, beside a site to
        /// queue tasks at.
        /// </summary>
        private LevelObject.LevelObject Start(LevelCondition condition, CancelableLevelCondition cancelable)
        {
            SetField(Level, "_levelConditions", new List<LevelCondition> { condition });
            SetField(Level, "_cancelableLevelConditions", new List<CancelableLevelCondition> { cancelable });
            var site = Site();
            // Ticking here starts the level with both lists in place before any task event is
            // fired.
            Tick(0.02f);
            return site;
        }

        private static LevelObject.LevelObject Site()
        {
            // A level object with a single state, Built, at the origin, where tests queue their
            // tasks.
            return Build("Site", Vector3.zero, gameObject => AddLevelObject(gameObject, "Built", State("Built")))
                .GetComponent<LevelObject.LevelObject>();
        }
    }
}
