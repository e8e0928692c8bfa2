/*
 * Checks a component that, while its object is Working, produces instances of a prefab through the
 * prefabs cache each second. It places them at waypoints beside the producer and sets them to the
 * produced state. A continuous producer starts its next batch only after every instance of the
 * last batch has been freed back to the cache, and it reuses those instances, while a one-time
 * producer never restarts. Each test builds a factory at (5, 0) with waypoints one unit to each
 * side, runs time, then lists the active crates.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint;
using Belmera.Utils.Cache;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class ObjectProducerTests : SceneTest
    {
        private readonly GameObject _prefab;

        public ObjectProducerTests()
        {
            // Built after the base constructor's reset; inactive, as a prefab.
            _prefab = Build("Crate", Vector3.zero, gameObject =>
            {
                // Marks the crate as cacheable, so the cache can hand out its instances and take
                // them back.
                gameObject.AddComponent<CachablePrefab>();
                AddLevelObject(gameObject, "Idle", State("Idle"), State("Ready"));
            }, false);
        }

        [Fact]
        public void ProducerPlacesCachedInstancesAtItsWaypointsInTheProducedState()
        {
            BuildProducer(BaseProducerComponentStateType.ContinuousProducing, 3);

            // 1.3 seconds covers one 1-second production time but not two.
            Run(1.3f);

            var crates = Crates();
            // The three crates land at the waypoints' world positions, 5 plus or minus 1 on x, in
            // this order.
            Assert.Equal(new[] { new Vector3(6, 0), new Vector3(4, 0), new Vector3(6, 0) }, crates.Select(c => c.transform.position));
            Assert.All(crates, c => Assert.Equal("Ready", c.CurrentStateName));
        }

        [Fact]
        public void ContinuousProducerWaitsUntilEveryInstanceIsFreedAndReusesThem()
        {
            BuildProducer(BaseProducerComponentStateType.ContinuousProducing, 2);
            Run(1.3f);
            var first = Crates();

            // Freeing one of two instances is not enough: two seconds later only the other is
            // active and nothing new has been made.
            PrefabsCache.Instance.FreeCachedInstance(first[0].GetComponent<CachablePrefab>());
            Run(2f);
            Assert.Equal(new[] { first[1] }, Crates());

            PrefabsCache.Instance.FreeCachedInstance(first[1].GetComponent<CachablePrefab>());
            Run(1.3f);
            var second = Crates();
            // The second batch is made of the same two objects, taken back from the cache.
            Assert.Equal(first.OrderBy(c => c.GetInstanceID()), second.OrderBy(c => c.GetInstanceID()));
            Assert.All(second, c => Assert.Equal("Ready", c.CurrentStateName));
        }

        [Fact]
        public void OneTimeProducerNeverRestarts()
        {
            BuildProducer(BaseProducerComponentStateType.OneTimeProducing, 1);
            Run(1.3f);
            // A continuous producer would remake the freed instance; a one-time producer does not.
            PrefabsCache.Instance.FreeCachedInstance(Crates().Single().GetComponent<CachablePrefab>());

            Run(2f);

            Assert.Empty(Crates());
        }

        [Fact]
        public void ProducerPausedWhileItsInstanceIsDisabledGoesOnWaitingForItsNewOnes()
        {
            var factory = BuildProducer(BaseProducerComponentStateType.ContinuousProducing, 1);
            Run(1.3f);
            // The instance is disabled while the producer is paused; after Working returns, the
            // producer still waits for that instance.
            factory.CurrentStateName = "Paused";
            Crates().Single().gameObject.SetActive(false);
            factory.CurrentStateName = "Working";
            Run(1.3f);

            // Freeing the instance lets production go on, so one crate is active again.
            PrefabsCache.Instance.FreeCachedInstance(Crates().Single().GetComponent<CachablePrefab>());
            Run(1.3f);
            Assert.Single(Crates());
        }

        // The active crates.
        private static List<LevelObject.LevelObject> Crates()
        {
            // FindObjectsOfType skips inactive objects, so the inactive prefab is not counted, and
            // the CachablePrefab check leaves out the factory.
            return Object.FindObjectsOfType<LevelObject.LevelObject>().Where(o => o.GetComponent<CachablePrefab>() != null).ToList();
        }

        // Makes count crates a second at its waypoints one unit right and left of it, while "Working".
        private LevelObject.LevelObject BuildProducer(BaseProducerComponentStateType type, int count)
        {
            return Build("Factory", new Vector3(5, 0), gameObject =>
            {
                AddLevelObject(gameObject, "Working", State("Working"), State("Paused"));
                // One description per crate; each uses the same prefab and sets it to Ready when
                // produced.
                var objects = Enumerable.Repeat(0, count)
                    .Select(_ => Create<ProducedObjectDescription>(("_producedObject", _prefab), ("_levelObjectStateName", "Ready"))).ToList();
                AddWithStates<ObjectProducerComponent, ObjectProducerComponentState>(gameObject,
                    ComponentState<ObjectProducerComponentState>(type, new[] { "Working" }, ("_time", 1f), ("_objects", objects)));
                AddWithStates<ObjectProducerWaypointComponent, ObjectProducerWaypointComponentState>(gameObject,
                    ComponentState<ObjectProducerWaypointComponentState>(AbstractWaypointsComponentStateType.AnyOfThem, new[] { "Working" },
                        ("_waypoints", new List<ObjectProducerWaypoint>
                        {
                            Waypoint<ObjectProducerWaypoint>(new Vector3(1, 0)), Waypoint<ObjectProducerWaypoint>(new Vector3(-1, 0))
                        })));
            }).GetComponent<LevelObject.LevelObject>();
        }
    }
}
