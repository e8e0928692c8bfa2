/*
 * Watches the road for a matching waypoint near a point offset from this object. On activation it
 * subscribes to WaypointEvent and checks once; every later WaypointEvent repeats the check until
 * deactivation unsubscribes. A WaypointSeekerComponentEvent with WaypointFound is dispatched on
 * each check that finds a waypoint in range, so it can fire more than once while active.
 */
using Belmera.Common.Events;
using Belmera.Game.Road;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeekingArea
{
    public class WaypointSeekerComponent : BaseComponent<WaypointSeekerComponentState,
        WaypointSeekerComponentStateType>
    {
        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<WaypointEvent>(OnRoadEvent);
            CheckNearestWaypoint();
        }

        protected override void DeactivateCurrentState()
        {
            SceneSingleton<EventManager>.Instance
                ?.RemoveEventListener<WaypointEvent>(OnRoadEvent);
        }

        /// <summary>
        /// Events can arrive after state loss, so checks are skipped without a current state.
        /// </summary>
        private void OnRoadEvent(WaypointEvent waypointEvent)
        {
            if (CurrentState == null)
                return;
            
            CheckNearestWaypoint();
        }

        private void CheckNearestWaypoint()
        {
            // Converts the state's local offset to world space: rotated by the object's rotation,
            // then moved by its position. For example, offset (0,0,1) with a 90 degree turn about
            // Y and position (5,0,0) gives (6,0,0).
            Vector3 seekingPoint = transform.rotation * CurrentState.SeekingPoint + transform.position;
            IWaypoint nearestWaypoint = SceneSingleton<Road.Road>.Instance.GetNearestWaypoint(seekingPoint, CurrentState.TargetTags);
            // Strictly less than the radius; a waypoint exactly on the edge is not found.
            if (nearestWaypoint != null && Vector3.Distance(nearestWaypoint.Position, seekingPoint) < CurrentState.SeekingRadius)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new WaypointSeekerComponentEvent(
                    WaypointSeekerComponentEventType.WaypointFound, this));
            }
        }
    }
}
