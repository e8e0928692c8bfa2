/*
 * Tracks which runners stand at this base's waypoint and reports their arrivals and departures as
 * events. While a state is active it listens to runner events. An idle runner within reach of the
 * base waypoint is added and UnitArrived is dispatched; a tracked runner that starts running is
 * removed and UnitLeft is dispatched. Idle runners reported while no state is set are held and
 * checked once activation completes, and GetUnitsOnBaseCount reads the tracked set.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.UnitsBase.Waypoint;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(UnitsBaseWaypointComponent))]
	public class UnitsBaseComponent : BaseComponent<UnitsBaseComponentState, UnitsBaseStateType>
	{
		private UnitsBaseWaypointComponent           _unitsBaseWaypointComponent;
		/// <summary>
		/// Idle runners seen while no state was set; OnActivationComplete checks each of them.
		/// </summary>
		private HashSet<RunnerComponent> _runnersToCheckOnStart;
		private HashSet<RunnerComponent> _runnersOnBase;

		/// <summary>
		/// Null or empty tags count every tracked runner. Otherwise only runners whose level
		/// object's tag collection contains the given tags count, so two matches among three
		/// runners give 2.
		/// </summary>
		public int GetUnitsOnBaseCount(ITagCollection unitTags)
		{
			int counter = 0;
			if (unitTags == null || unitTags.Count == 0)
			{
				return _runnersOnBase.Count;
			}

			foreach (RunnerComponent runner in _runnersOnBase)
			{
				if (runner.LevelObject.TagCollection.Contains(unitTags))
				{
					counter++;
				}
			}

			return counter;
		}

		protected override void Awake()
		{
			base.Awake();
			_runnersToCheckOnStart     = new HashSet<RunnerComponent>();
			_runnersOnBase             = new HashSet<RunnerComponent>();
			_unitsBaseWaypointComponent = GetComponent<UnitsBaseWaypointComponent>();
		}

		protected override void ActivateCurrentState()
		{
			SceneSingleton<EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerComponentEvent);
		}
		protected override void OnActivationComplete()
		{
			foreach (RunnerComponent runnerComponent in _runnersToCheckOnStart)
			{
				CheckIfRunnerIsHere(runnerComponent);
			}
		}
		protected override void DeactivateCurrentState()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerComponentEvent);
		}

		private void OnRunnerComponentEvent(RunnerComponentEvent runnerComponentEvent)
		{
			if (runnerComponentEvent.EventSubtype == RunnerComponentEventType.StartRunning)
			{
				// Runners never counted here are ignored, so UnitLeft fires only for a tracked
				// runner.
				if (!_runnersOnBase.Contains(runnerComponentEvent.Target))
				{
					return;
				}

				_runnersOnBase.Remove(runnerComponentEvent.Target);
				SceneSingleton<EventManager>.Instance.DispatchEvent(new UnitsBaseComponentEvent(UnitsBaseComponentEventType.UnitLeft, this));
				return;
			}

			if (runnerComponentEvent.EventSubtype == RunnerComponentEventType.Idle)
			{
				if (CurrentState == null)
				{
					_runnersToCheckOnStart.Add(runnerComponentEvent.Target);
				}
				else
				{
					CheckIfRunnerIsHere(runnerComponentEvent.Target);
				}
			}
		}
		private void CheckIfRunnerIsHere(RunnerComponent runnerComponent)
		{
			// A runner has reached the base when the two waypoints are no farther apart than their
			// tolerance radii added together: with radii 1 and 0.5, a distance of exactly 1.5
			// counts and 1.6 does not.
			if (!(Vector3.Distance(_unitsBaseWaypointComponent.Waypoint.Position, runnerComponent.Waypoint.Position) <= _unitsBaseWaypointComponent.Waypoint.ToleranceRadius +
																														runnerComponent.Waypoint.ToleranceRadius))
			{
				return;
			}

			// UnitArrived fires only for a runner not counted here yet.
			if (!_runnersOnBase.Add(runnerComponent))
			{
				return;
			}
			SceneSingleton<EventManager>.Instance.DispatchEvent(new UnitsBaseComponentEvent(UnitsBaseComponentEventType.UnitArrived, this));
		}
	}
}
