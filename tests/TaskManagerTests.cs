/*
 * Checks TaskManager. AddTask takes a task's resource costs from the level at once and raises a
 * TaskInQueueEvent, refusing tasks the level can't pay for or that the same initiator already has
 * queued. Costs in a WorkerResource are worker slots, filled by free workers that run to a work
 * spot. Completing a task keeps what was spent, frees its workers and queues any chained task with
 * them; cancelling refunds the costs once.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class TaskManagerTests : SceneTest
    {
        private readonly Resource _wood = Create<Resource>();
        private readonly WorkerResource _workers = Create<WorkerResource>();

        [Fact]
        public void QueuedTaskBooksCostsAndTheNearestWorkerRunsToStartIt()
        {
            // Five wood against a cost of three leaves two once the task is queued.
            Level.ModifyResourceCount(_wood, 5);
            BuildStraightRoad(5);
            var task = TaskAsset((_wood, 3), (_workers, 1));
            var site = BuildWorkSite("Site", new Vector3(4, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            // The far worker is built first, so only the distance can make the near one win.
            var far = BuildWorker("Far", Vector3.zero, _workers);
            // Near stands two units from the road point at x 4 nearest the work spot, and far
            // stands four.
            var near = BuildWorker("Near", new Vector3(2, 0), _workers);
            var workerEvents = Record<WorkerComponentEvent>();
            Tick(0.02f);

            TaskManager.Instance.AddTask(site, task);

            Assert.Equal(2f, Level.GetResourceCount(_wood));
            Run(4f);
            // Only the chosen worker raises events: received, then started.
            Assert.Equal(new[] { WorkerComponentEventType.TaskRecieved, WorkerComponentEventType.TaskStarted },
                workerEvents.ConvertAll(e => e.EventSubtype));
            // The work spot is the site at (4, 1) plus the offset (0, -0.5).
            Assert.True(Vector3.Distance(new Vector3(4, 0.5f), near.transform.position) < 0.2f);
            Assert.Equal("ToWork", near.CurrentStateName);
            Assert.Equal("Idle", far.CurrentStateName);
        }

        [Fact]
        public void CompletionKeepsCostsSpentAndCancellationRefundsThemOnceAndFreesTheWorker()
        {
            Level.ModifyResourceCount(_wood, 10);
            BuildStraightRoad(3);
            var task = TaskAsset((_wood, 3), (_workers, 1));
            var worker = BuildWorker("Worker", Vector3.zero, _workers);
            var doneSite = BuildWorkSite("Done", new Vector3(2, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            var cancelledSite = BuildWorkSite("Cancelled", new Vector3(1, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            var queued = Record<TaskInQueueEvent>();
            Tick(0.02f);

            TaskManager.Instance.AddTask(doneSite, task);
            TaskManager.Instance.AddTask(cancelledSite, task);
            // Both tasks are paid up front though there is one worker: 10 - 3 - 3 = 4.
            Assert.Equal(4f, Level.GetResourceCount(_wood));
            Run(2f);

            // queued[0] is the first task added, the one the lone worker took.
            TaskManager.Instance.CompleteTask(queued[0].Target);
            Assert.Equal("Idle", worker.CurrentStateName);
            // Completion refunds nothing.
            Assert.Equal(4f, Level.GetResourceCount(_wood));

            // The freed worker takes the second task; cancelling calls it back and refunds once.
            Tick(0.02f);
            Assert.Equal(new[] { worker.GetComponent<WorkerComponent>() }, queued[1].Target.Workers);
            // The worker is busy again, so no _workers worker is free.
            Assert.False(TaskManager.Instance.HasFreeWorkers(_workers));
            TaskManager.Instance.CancelTask(queued[1].Target);
            // The second cancel changes nothing: wood rises by 3 only once, 4 + 3 = 7.
            TaskManager.Instance.CancelTask(queued[1].Target);
            Assert.Equal(7f, Level.GetResourceCount(_wood));
            Assert.Equal("Idle", worker.CurrentStateName);
            Assert.True(TaskManager.Instance.HasFreeWorkers(_workers));
        }

        [Fact]
        public void ChainedTasksGoToTheWorkersOfTheFinishedOnesEvenWhenTheyFinishTogether()
        {
            Level.ModifyResourceCount(_wood, 10);
            BuildStraightRoad(3);
            // Each of first and next needs two workers, given as two one-worker costs.
            var next = TaskAsset((_wood, 2), (_workers, 1), (_workers, 1));
            var first = TaskAsset((_wood, 1), (_workers, 1), (_workers, 1));
            SetField(first, "_nextTask", next);
            var plainNext = TaskAsset((_wood, 1));
            var plain = TaskAsset((_wood, 1));
            // plain has no worker costs, so its follow-up is queued with no workers to carry.
            SetField(plain, "_nextTask", plainNext);
            var site = BuildWorkSite("Site", new Vector3(2, 1), new List<Task> { first, next }, new Vector3(0, -0.5f), new Vector3(-1, -0.5f));
            var other = BuildWorkSite("Other", new Vector3(0, 1), new List<Task> { plain, plainNext }, Vector3.zero);
            var workers = new[] { BuildWorker("One", Vector3.zero, _workers), BuildWorker("Two", new Vector3(1, 0), _workers) };
            var queued = Record<TaskInQueueEvent>();
            Tick(0.02f);
            TaskManager.Instance.AddTask(site, first);
            TaskManager.Instance.AddTask(other, plain);
            Run(2f);

            TaskManager.Instance.CompleteTask(queued[0].Target);
            // Both are completed with no tick between, so the follow-ups are queued together.
            TaskManager.Instance.CompleteTask(queued[1].Target);
            Tick(0.02f);

            // The carried workers fill one slot each as the follow-up is queued, before any search.
            var chained = queued.Single(q => q.Target.Task == next).Target;
            // Ordered by name, One then Two, to match the array whatever order they were carried
            // in.
            Assert.Equal(workers.Select(w => w.GetComponent<WorkerComponent>()), chained.Workers.OrderBy(w => w.name));
            // The two carried workers fill both slots, leaving none open.
            Assert.Empty(chained.WorkerCosts);
            Assert.Contains(queued, q => q.Target.Task == plainNext);
            // 10 - 1 - 1 for first and plain, then - 2 - 1 for their follow-ups, leaves 5.
            Assert.Equal(5f, Level.GetResourceCount(_wood));
        }

        [Fact]
        public void CostReduceBonusesOfTheTaskMultiplyAndRoundHalvesToEven()
        {
            var stone = Create<Resource>();
            Level.ModifyResourceCount(_wood, 10);
            Level.ModifyResourceCount(stone, 10);
            var task = TaskAsset((_wood, 5), (stone, 3));
            var site = BuildWorkSite("Site", Vector3.zero, new List<Task> { task }, Vector3.zero);
            // Listing no tasks, this bonus applies to the task here.
            Level.AddBonus(Create<TaskCostReduceBonus>(("_costModifier", 0.5f)));
            // A bonus listing only other tasks leaves this one alone.
            Level.AddBonus(Create<TaskCostReduceBonus>(("_costModifier", 0.1f), ("_tasks", new List<Task> { TaskAsset() })));
            Tick(0.02f);

            TaskManager.Instance.AddTask(site, task);

            // 5 x 0.5 = 2.5 and 3 x 0.5 = 1.5 both round to 2.
            Assert.Equal(8f, Level.GetResourceCount(_wood));
            Assert.Equal(8f, Level.GetResourceCount(stone));
        }

        [Fact]
        public void AddTaskRefusesUnaffordableTasksAndRepeatsFromTheSameInitiator()
        {
            Level.ModifyResourceCount(_wood, 5);
            var task = TaskAsset((_wood, 2));
            var costly = TaskAsset((_wood, 6));
            var site = BuildWorkSite("Site", Vector3.zero, new List<Task> { task, costly }, Vector3.zero);
            var other = BuildWorkSite("Other", new Vector3(3, 0), new List<Task> { task }, Vector3.zero);
            var queued = Record<TaskInQueueEvent>();
            Tick(0.02f);

            // Six wood is more than the five held, so it is refused with no event and no charge.
            TaskManager.Instance.AddTask(site, costly);
            TaskManager.Instance.AddTask(site, task);
            // The same site asks again while its task is still queued, and is refused.
            TaskManager.Instance.AddTask(site, task);
            TaskManager.Instance.AddTask(other, task);

            Assert.Equal(new[] { site, other }, queued.ConvertAll(q => q.Target.Initiator));
            // 5 - 2 - 2 = 1, with only the two accepted tasks charged.
            Assert.Equal(1f, Level.GetResourceCount(_wood));
        }
    }
}
