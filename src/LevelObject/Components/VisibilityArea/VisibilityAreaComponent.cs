/*
 * Keeps visibility components informed of which visibility areas cover them. After activation, and
 * whenever its areas change, it recomputes the covered components. It calls RemoveArea on those no
 * longer covered and AddArea on every covered one, and activation then dispatches Activate.
 * Deactivation calls RemoveArea on each component from the last update and dispatches Diactivate.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Visibility;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
	public class VisibilityAreaComponent : AbstractAreaComponent<VisibilityAreaComponentState, VisibilityComponent>
	{
		private HashSet<VisibilityComponent> _lastAffectedComponents;
		public VisibilityAreaEffect VisibilityAreaEffect => CurrentState.VisibilityAreaEffect;
		public IEnumerable<Area> areas => CurrentState.Areas;

		protected override void Awake()
		{
			base.Awake();
			_lastAffectedComponents = new HashSet<VisibilityComponent>();
		}
		protected override void OnActivationComplete()
		{
			base.OnActivationComplete();
			UpdateAffectedObjects();
			Utils.Singleton.SceneSingleton<EventManager>.Instance.DispatchEvent(new VisibilityAreaComponentEvent(VisibilityAreaComponentEventType.Activate, this));
		}
		protected override void DeactivateCurrentState()
		{
			base.DeactivateCurrentState();
			foreach (VisibilityComponent visibilityComponent in _lastAffectedComponents)
			{
				visibilityComponent.RemoveArea(this);
			}

			// The null-conditional call lets deactivation finish when the event manager instance
			// is already gone.
			Utils.Singleton.SceneSingleton<EventManager>.Instance?.DispatchEvent(new VisibilityAreaComponentEvent(VisibilityAreaComponentEventType.Diactivate, this));
		}

		protected override void OnAreasChanged()
		{
			base.OnAreasChanged();
			UpdateAffectedObjects();
		}
		private void UpdateAffectedObjects()
		{
			// What remains after ExceptWith is only the components that are no longer covered.
			// Both loops walk a copy, since the event of RemoveArea or AddArea may switch a state
			// and so update the set again.
			_lastAffectedComponents.ExceptWith(AffectedComponents);
			foreach (VisibilityComponent visibilityComponent in new List<VisibilityComponent>(_lastAffectedComponents))
			{
				visibilityComponent.RemoveArea(this);
			}
			_lastAffectedComponents.Clear();

			// AddArea reaches every covered component, not only new ones. Example: the last set is
			// {A, B} and now {B, C} are covered. ExceptWith leaves {A}, so A gets RemoveArea; the
			// set then becomes {B, C}, and both B and C get AddArea.
			_lastAffectedComponents.UnionWith(AffectedComponents);
			foreach (VisibilityComponent visibilityComponent in new List<VisibilityComponent>(_lastAffectedComponents))
			{
				visibilityComponent.AddArea(this);
			}
		}
	}
}
