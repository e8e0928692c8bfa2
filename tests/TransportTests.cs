/*
 * Runs a boat transport through landing, carrying and unloading, and checks which waiting
 * passengers board it and where each one ends up. BuildTransport ties the boat's level-object
 * states to runner, waypoint and transport component states: its own LandingCompleted event moves
 * it from "Landing" to "Transporting", and its runner's CompleteRunning event moves it to
 * "Unloading". BuildPassenger makes passengers waiting for a tagged transport. Recorded events are
 * compared in the order they were raised.
 */
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Passenger;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.LevelObject.Components.Transport;
using UnityEngine;
using Xunit;
using static Belmera.Game.LevelObject.Components.Passenger.PassengerComponentEventType;
using static Belmera.Game.LevelObject.Components.Passenger.PassengerExitPointType;
using static Belmera.Game.LevelObject.Components.Transport.TransportComponentEventType;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class TransportTests : SceneTest
    {
        [Fact]
        public void PassengersBoardOnLandingRideAlongAndLeaveAsTheirExitPointTypesSay()
        {
            // Road points at (0,0), (4,0) and (6,-1) are tagged "base", "end" and "dock", and only
            // the first two are linked; the boat starts on "base" and runs to "end".
            BuildRoad(new[] { Vector3.zero, new Vector3(4, 0), new Vector3(6, -1) }, new[] { (0, 1) },
                i => new[] { "road", new[] { "base", "end", "dock" }[i] });
            // All three passengers stand within the 0.5 landing radius of the point (0,-1) below
            // the boat, at distances 0.2, 0.2 and about 0.22, and a capacity of 3 leaves room for
            // each of them.
            var toLandingPoint = BuildPassenger(new Vector3(0, -0.8f), TransportLandingPoint);
            var toDock = BuildPassenger(new Vector3(0.2f, -1), RoadPointWithTag);
            var staying = BuildPassenger(new Vector3(-0.2f, -1.1f), WithoutChange);
            var boat = BuildTransport(Vector3.zero, 3);
            var passengerEvents = Record<PassengerComponentEvent>();
            var boatEvents = Record<TransportComponentEvent>();
            Tick(0.02f);

            // After 0.9 s the one-second landing time has not run out, so LandingStarted is the
            // only event raised so far.
            Run(0.9f);
            Assert.Equal(new[] { LandingStarted }, boatEvents.Select(e => e.EventSubtype));

            Run(3.1f);
            Assert.Equal(new[] { LandingStarted, LandingCompleted, UnloadingStarted, UnloadingComplete }, boatEvents.Select(e => e.EventSubtype));
            Assert.Equal(3, passengerEvents.Count(e => e.EventSubtype == ExitFromTransport));
            // The exit type decides where each passenger ends: WithoutChange keeps its offset from
            // the boat, TransportLandingPoint sits on the boat's (0,-1) landing point, and
            // RoadPointWithTag moves to the "dock" point at (6,-1).
            Assert.True(boat.transform.position.x > 3.7f);
            Assert.True(boat.transform.position + new Vector3(-0.2f, -1.1f) == staying.transform.position);
            Assert.True(boat.transform.position + new Vector3(0, -1) == toLandingPoint.transform.position);
            Assert.True(new Vector3(6, -1) == toDock.transform.position);
        }

        [Fact]
        public void BoardingNeedsATaggedTransportLandingCloseByWithRoom()
        {
            var first = BuildPassenger(new Vector3(0, -1), WithoutChange);
            var second = BuildPassenger(new Vector3(0.3f, -1), WithoutChange);
            BuildPassenger(new Vector3(0, -1.5f), WithoutChange);
            BuildPassenger(new Vector3(0, -1), WithoutChange, "truck");
            var events = Record<PassengerComponentEvent>();
            BuildTransport(Vector3.zero, 1);
            Tick(0.02f);

            // Only the first passenger boards. The second, 0.3 from the landing point, is in range
            // but finds the single seat taken and gets LandingFailed. The one exactly 0.5 away and
            // the one waiting for a "truck" get no event at all.
            Assert.Equal(new[] { (TransportArrived, first), (LandingFailed, second) }, events.Select(e => (e.EventSubtype, e.Target)));
        }

        // A passenger for "boat" transports unless told otherwise; RoadPointWithTag drops it at a "dock" road point.
        private static PassengerComponent BuildPassenger(Vector3 position, PassengerExitPointType exit, string transportTag = "boat")
        {
            return Build("Passenger", position, gameObject =>
            {
                AddLevelObject(gameObject, "Waiting", State("Waiting"));
                AddWithStates<PassengerComponent, PassengerComponentState>(gameObject,
                    ComponentState<PassengerComponentState>(PassengerComponentStateType.WaitingForTransport, new[] { "Waiting" },
                        ("_exitPointType", exit), ("_transportTags", Tags(transportTag)), ("_dropPointTags", Tags("dock"))));
            }).GetComponent<PassengerComponent>();
        }

        // A "boat" landing one unit below itself: "Landing" (1 s), then "Transporting" to the "end" road point, then "Unloading".
        private static TransportComponent BuildTransport(Vector3 position, int capacity)
        {
            return Build("Boat", position, gameObject =>
            {
                // Both triggers count one event raised by the boat itself, so only the boat's own
                // landing and its own finished run drive its state changes.
                var landed = Trigger<TransportComponentTrigger>(LandingCompleted, 1, TriggerWithLevelObjectType.TriggerOwner);
                var arrived = Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning, 1, TriggerWithLevelObjectType.TriggerOwner);
                SetField(AddLevelObject(gameObject, "Landing", State("Landing", null, Transition(landed, "Transporting")),
                    State("Transporting", null, Transition(arrived, "Unloading")), State("Unloading")), "_tags", Tags("boat"));
                AddWithStates<RunnerWaypointComponent, RunnerWaypointComponentState>(gameObject,
                    ComponentState<RunnerWaypointComponentState>(AbstractWaypointsComponentStateType.AnyOfThem, new[] { "Landing", "Transporting", "Unloading" },
                        ("_basePointTagCollection", Tags("base")), ("_waypoint", Waypoint<RunnerWaypoint>(Vector3.zero, 0.1f, "road"))));
                // The runner idles while landing and unloading, and only in "Transporting" does it
                // run toward the "end" point.
                AddWithStates<RunnerComponent, RunnerComponentState>(gameObject,
                    ComponentState<RunnerComponentState>(RunnerStateType.Idle, new[] { "Landing", "Unloading" }, ("_speedParameters", RoadSpeed())),
                    ComponentState<RunnerComponentState>(RunnerStateType.TaggedWaypoint, new[] { "Transporting" }, ("_speedParameters", RoadSpeed()),
                        ("_targetWaypointTags", Tags("end"))));
                // Each transport state type is bound to the level-object state of the same name
                // via ToString. All three share the same landing point, radius, times and
                // capacity.
                var types = new[] { TransportComponentStateType.Landing, TransportComponentStateType.Transporting, TransportComponentStateType.Unloading };
                AddWithStates<TransportComponent, TransportComponentState>(gameObject, types.Select(type =>
                    ComponentState<TransportComponentState>(type, new[] { type.ToString() },
                        ("_landingPoint", new Vector3(0, -1)), ("_landingRadius", 0.5f), ("_landingTime", 1f), ("_unloadingTime", 0.5f),
                        ("_maxCountPassenger", capacity))).ToArray());
            }).GetComponent<TransportComponent>();
        }
    }
}
