/*
 * Carries up to a set number of passengers on a moving object and runs timed landing and unloading
 * phases. Awake caches the RunnerComponent on the same object and subscribes to runner events, and
 * OnDestroy unsubscribes. Each Moved event from a runner on the same level object shifts every
 * passenger by that runner's last move. Entering Landing or Unloading starts a coroutine that
 * dispatches a start event, waits the state's time and dispatches a completion event; Transporting
 * or deactivation stops the stored coroutine. The landing point is a local offset, turned into
 * world space by rotating it with the transform and adding the transform's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Passenger;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.Road;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Transport
{
	public class TransportComponent : BaseComponent<TransportComponentState, TransportComponentStateType>
	{
		private Coroutine                           _transportCoroutine;
		private RunnerComponent                     _runnerComponent;
		/// <summary>
		/// A set, so the same passenger is held only once; its size is what TakePassenger compares
		/// against MaxCountPassenger.
		/// </summary>
		private HashSet<PassengerComponent> _passengers;
		
		
		protected override void Awake()
		{
			base.Awake();
			_runnerComponent = GetComponent<RunnerComponent>();
			_passengers      = new HashSet<PassengerComponent>();
			SceneSingleton<EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
		}
		protected override void ActivateCurrentState()
		{
			switch (CurrentState.StateType)
			{
				case TransportComponentStateType.Landing:
					_transportCoroutine = StartCoroutine(Landing());
					break;
				case TransportComponentStateType.Unloading:
					_transportCoroutine = StartCoroutine(Unloading());
					break;
				case TransportComponentStateType.Transporting:
					// Transporting starts nothing; it only stops a landing or unloading coroutine
					// that may still be waiting.
					if (_transportCoroutine != null)
					{
						StopCoroutine(_transportCoroutine);
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		protected override void OnActivationComplete() { }
		protected override void DeactivateCurrentState()
		{
			if (_transportCoroutine != null)
			{
				StopCoroutine(_transportCoroutine);
			}
		}
		private void OnDestroy()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
		}

		/// <summary>
		/// Refuses when the set already holds MaxCountPassenger or more: with a cap of 2 and two
		/// aboard, a third call returns false. Taking a passenger who is already aboard returns
		/// true and leaves the count unchanged.
		/// </summary>
		public bool TakePassenger(PassengerComponent passenger)
		{
			if (_passengers.Count >= CurrentState.MaxCountPassenger)
			{
				return false;
			}

			_passengers.Add(passenger);
			return true;
		}
		public void UnloadPassenger(PassengerComponent passenger)
		{
			_passengers.Remove(passenger);
		}
		/// <summary>
		/// Example: landing point (0, 0, 2), object at (10, 0, 0) turned 90 degrees about Y. The
		/// rotated offset is (2, 0, 0) and the world point is (12, 0, 0); with radius 1.5 the point
		/// (12.5, 0, 0) is 0.5 away, so the result is true. A distance equal to the radius gives
		/// false.
		/// </summary>
		public bool IsPointNear(Vector3 point)
		{
			return Vector3.Distance(point, transform.rotation * CurrentState.LandingPoint + transform.position) < CurrentState.LandingRadius;
		}

		private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
		{
			// Ignores other event subtypes, runners on other level objects, a missing state and an
			// empty transport.
			if (runnerComponentEvent.EventSubtype != RunnerComponentEventType.Moved || runnerComponentEvent.Target.LevelObject != LevelObject || CurrentState == null || _passengers.Count == 0)
			{
				return;
			}

			foreach (PassengerComponent passenger in _passengers)
			{
				// The event goes out before the shift, so its listeners still see the passenger's
				// old position.
				SceneSingleton<EventManager>.Instance.DispatchEvent(new PassengerComponentEvent(PassengerComponentEventType.PassengerMoved, passenger));
				passenger.transform.position += _runnerComponent.LastMoveVector;
			}
		}
		private IEnumerator Landing()
		{
			SceneSingleton<EventManager>.Instance.DispatchEvent(new TransportComponentEvent(TransportComponentEventType.LandingStarted, this));
			yield return new WaitForSeconds(CurrentState.LandingTime);
			SceneSingleton<EventManager>.Instance.DispatchEvent(new TransportComponentEvent(TransportComponentEventType.LandingCompleted, this));
		}
		private IEnumerator Unloading()
		{
			// Placement runs before the first yield, so passengers move as soon as the coroutine
			// starts. The set itself is not emptied here; only UnloadPassenger removes passengers
			// from it.
			foreach (PassengerComponent passengerComponent in _passengers)
			{
				switch (passengerComponent.ExitPointType)
				{
					case PassengerExitPointType.TransportLandingPoint:
						passengerComponent.transform.position = transform.rotation * CurrentState.LandingPoint + transform.position;
						break;
					case PassengerExitPointType.RoadPointWithTag:
						// Moves the passenger onto the nearest road waypoint that carries its drop
						// tags, measured from where it stands now.
						passengerComponent.transform.position = SceneSingleton<Road.Road>.Instance.GetNearestWaypoint(passengerComponent.transform.position, passengerComponent.DropPointTags).Position;
						break;
					case PassengerExitPointType.WithoutChange:
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			
			SceneSingleton<EventManager>.Instance.DispatchEvent(new TransportComponentEvent(TransportComponentEventType.UnloadingStarted, this));
			yield return new WaitForSeconds(CurrentState.UnloadingTime);
			SceneSingleton<EventManager>.Instance.DispatchEvent(new TransportComponentEvent(TransportComponentEventType.UnloadingComplete, this));
		}
	}
}
