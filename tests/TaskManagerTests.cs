using System.Collections.Generic;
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
        public void QueuedTaskBooksCostsAndTheWorkerRunsToStartIt()
        {
            Level.ModifyResourceCount(_wood, 5);
            BuildStraightRoad(5);
            var task = TaskAsset((_wood, 3), (_workers, 1));
            var site = BuildWorkSite("Site", new Vector3(4, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            var worker = BuildWorker("Worker", Vector3.zero, _workers);
            var workerEvents = Record<WorkerComponentEvent>();
            Tick(0.02f);

            TaskManager.Instance.AddTask(site, task);

            Assert.Equal(2f, Level.GetResourceCount(_wood));
            Run(4f);
            Assert.Equal(new[] { WorkerComponentEventType.TaskRecieved, WorkerComponentEventType.TaskStarted },
                workerEvents.ConvertAll(e => e.EventSubtype));
            Assert.True(Vector3.Distance(new Vector3(4, 0.5f), worker.transform.position) < 0.2f);
            Assert.Equal("ToWork", worker.CurrentStateName);
        }
    }
}
