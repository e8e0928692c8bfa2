/*
 * Collects extra task costs for an object that can be affected by areas, and reports its transform
 * position as the affected point. Costs build up through Modify while a state is set, and Clear or
 * deactivating the state drops them all.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
	public class TaskCostModifierComponent : BaseComponent<TaskCostModifierComponentState, TaskCostModifierComponentStateType>, IComponentAffectedByArea
	{
		private List<TaskCost> _additionalTaskCosts;

		public Vector3        AffectedPoint       => transform.position;
		public List<TaskCost> AdditionalTaskCosts => _additionalTaskCosts;


		protected override void Awake()
		{
			base.Awake();
			_additionalTaskCosts = new List<TaskCost>();
		}
		protected override void ActivateCurrentState() { }
		protected override void OnActivationComplete() { }
		protected override void DeactivateCurrentState()
		{
			_additionalTaskCosts.Clear();
		}

		/// <summary>
		/// Appends rather than replaces, so calling it twice with the same costs keeps both copies.
		/// Without a state the input is ignored; with a state, a null sequence makes AddRange
		/// throw.
		/// </summary>
		public void Modify(IEnumerable<TaskCost> additionalTaskCosts)
		{
			if (CurrentState == null)
			{
				return;
			}

			_additionalTaskCosts.AddRange(additionalTaskCosts);
		}
		public void Clear()
		{
			_additionalTaskCosts.Clear();
		}
	}
}
