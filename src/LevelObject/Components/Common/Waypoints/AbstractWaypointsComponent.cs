/*
 * Adds the current state's waypoints to the scene's Road while the state is active and removes
 * them on deactivation. Awake binds every state's waypoints to this level object so their world
 * positions resolve. If the object has a RunnerComponent, the component also listens for this
 * object's runner moves, passenger moves and tween completions, and each of these asks the Road to
 * update the current waypoints. After activation, and on each road waypoint event whose waypoint
 * replaces connections, it recomputes the blocked flag. It dispatches a Blocked or Unblocked event
 * only when that flag flips.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Passenger;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Tween;
using Belmera.Game.Road;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Waypoints
{
    /// <summary>
    /// TComponent must be the deriving class itself, because CheckIfBlocked casts this to
    /// TComponent to fill the event target.
    /// </summary>
    public abstract class AbstractWaypointsComponent<TComponent, TComponentState, TComponentWaypoint, TComponentEvent> : BaseComponent<TComponentState, AbstractWaypointsComponentStateType>, IAbstractWaypointsComponent where TComponent : AbstractWaypointsComponent<TComponent, TComponentState, TComponentWaypoint, TComponentEvent> where TComponentState : AbstractWaypointsComponentState<TComponentWaypoint> where TComponentWaypoint : AbstractWaypoint where TComponentEvent : AbstractWaypointsComponentEvent<TComponent, TComponentState, TComponentWaypoint, TComponentEvent>, new()
    {
        /// <summary>
        /// Starts false, so the first check dispatches an event only if the state turns out
        /// blocked.
        /// </summary>
        private bool _blocked;

        protected RunnerComponent RunnerComponent;

        public abstract IReadOnlyCollection<string> PossibleWayTags { get; }

        public ITagCollection BaseTags => CurrentState?.BasePointTagCollection;
        public bool Blocked => _blocked;
        
        protected override void Awake()
        {
            base.Awake();

            // Waypoints of all states are bound here, not only the current state's, so switching
            // states later finds them ready.
            foreach (var state in ComponentStates)
            {
                foreach (var waypoint in state.Waypoints)
                {
                    waypoint.LevelObject = LevelObject;
                }
            }

            RunnerComponent = GetComponent<RunnerComponent>();

            // Without a runner none of the movement listeners are added, so the waypoints are
            // never pushed to the Road on moves.
            if (RunnerComponent == null)
            {
                return;
            }

            EventManager.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
            EventManager.Instance.AddEventListener<PassengerComponentEvent>(OnPassengerEvent);
            EventManager.Instance.AddEventListener<TweenComponentEvent>(OnTweenEvent);
        }
        
        /// <summary>
        /// These three listeners follow the object's lifetime, while the WaypointEvent listener
        /// follows state activation.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.Instance?.RemoveEventListener<TweenComponentEvent>(OnTweenEvent);
            EventManager.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
            EventManager.Instance?.RemoveEventListener<PassengerComponentEvent>(OnPassengerEvent);
        }

        protected override void ActivateCurrentState()
        {
            // Points are added to the Road before listening; deactivation undoes these steps in
            // the reverse order.
            AddCurrentStatePoints();
            EventManager.Instance.AddEventListener<WaypointEvent>(OnRoadEvent);
        }

        protected override void DeactivateCurrentState()
        {
            EventManager.Instance?.RemoveEventListener<WaypointEvent>(OnRoadEvent);
            RemoveCurrentStatePoints();
        }

        protected override void OnActivationComplete()
        {
            CheckIfBlocked();
        }
        
        protected virtual void CheckIfBlocked()
        {
            if (CurrentState == null)
            {
                return;
            }
            
            // AnyOfThem: the component is unblocked as soon as one waypoint has a Road match for
            // the possible way tags and base tags. For example, with three waypoints where only
            // the second matches, the loop stops at the second and newBlocked is false. With no
            // waypoints, it stays blocked.
            bool newBlocked;
            switch (CurrentState.StateType)
            {
                case AbstractWaypointsComponentStateType.AnyOfThem:
                    newBlocked = true;
                    foreach (var waypoint in CurrentState.Waypoints)
                    {
                        if (SceneSingleton<Game.Road.Road>.Instance.GetWaypointContainingTags(waypoint, PossibleWayTags, CurrentState.BasePointTagCollection) == null)
                            continue;
                        newBlocked = false;
                        break;
                    }
                    break;
                default:
                    // Any state type other than AnyOfThem throws.
                    throw new ArgumentOutOfRangeException();
            }

            // Dispatch happens only on a change, so repeated checks with the same outcome are
            // silent.
            if (_blocked == newBlocked)
            {
                return;
            }

            _blocked = newBlocked;
            var thisEvent = new TComponentEvent();
            // The new() constraint on TComponentEvent is why the event is created empty and filled
            // by Init.
            thisEvent.Init(newBlocked ? WaypointsComponentEventType.Blocked : WaypointsComponentEventType.Unblocked, (TComponent)this); 
            EventManager.Instance?.DispatchEvent(thisEvent);
        }
        
        private void OnRoadEvent(WaypointEvent waypointEvent)
        {
            if (CurrentState == null)
            {
                return;
            }
            
            // Only waypoints that replace connections can change the Road lookup result here;
            // events for other waypoints are ignored.
            if (!waypointEvent.Target.ReplaceConnections)
            {
                return;
            }
            CheckIfBlocked();
        }
        
        private void AddCurrentStatePoints()
        {
            foreach (var point in CurrentState.Waypoints)
            {
                SceneSingleton<Game.Road.Road>.Instance.AddWaypoint(point);
            }
        }

        private void RemoveCurrentStatePoints()
        {
            foreach (var point in CurrentState.Waypoints)
            {
                SceneSingleton<Game.Road.Road>.Instance?.RemoveWaypoint(point);
            }
        }

        /// <summary>
        /// Static, so it works on the state it is given; it does nothing when no state is current.
        /// </summary>
        private static void UpdateStatePoints(TComponentState state)
        {
            if (state == null)
            {
                return;
            }
            
            foreach (var point in state.Waypoints)
            {
                SceneSingleton<Game.Road.Road>.Instance.UpdateWaypoint(point);
            }
        }

        private void OnPassengerEvent(PassengerComponentEvent passengerComponentEvent)
        {
            // Reacts only to this object's own passenger-moved events; passenger moves of other
            // objects are ignored.
            if (passengerComponentEvent.Target.LevelObject != LevelObject ||
                passengerComponentEvent.EventSubtype != PassengerComponentEventType.PassengerMoved)
            {
                return;
            }

            UpdateStatePoints(CurrentState);
        }
        
        private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
        {
            if (
                runnerComponentEvent.Target.LevelObject != LevelObject ||
                runnerComponentEvent.EventSubtype != RunnerComponentEventType.Moved)
            {
                return;
            }
            
            UpdateStatePoints(CurrentState);
        }
        
        private void OnTweenEvent(TweenComponentEvent tweenComponentEvent)
        {
            if (
                tweenComponentEvent.Target.LevelObject != LevelObject ||
                tweenComponentEvent.EventSubtype != TweenComponentEventType.TweenComplete)
            {
                return;
            }
            
            UpdateStatePoints(CurrentState);
        }
    }
    
    /// <summary>
    /// Base for waypoint component events; Init sets the subtype and target, since the generic
    /// new() path cannot pass constructor arguments.
    /// </summary>
    public abstract class AbstractWaypointsComponentEvent<TComponent, TComponentState, TComponentWaypoint, TComponentEvent> : BaseEvent<WaypointsComponentEventType, TComponent> where TComponent : AbstractWaypointsComponent<TComponent, TComponentState, TComponentWaypoint, TComponentEvent> where TComponentState : AbstractWaypointsComponentState<TComponentWaypoint> where TComponentWaypoint : AbstractWaypoint where TComponentEvent : AbstractWaypointsComponentEvent<TComponent, TComponentState, TComponentWaypoint, TComponentEvent>, new()
    {
        public void Init(WaypointsComponentEventType eventSubtype, TComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
