/*
 * Tracks whether a level object should be visible from the visibility areas it is currently
 * inside. Areas register and unregister themselves through AddArea and RemoveArea, and each
 * change, plus each state activation, recomputes the flag. A VisibilityComponentEvent is
 * dispatched through the scene EventManager only when the flag actually flips, so listeners see
 * transitions rather than every recomputation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    public class VisibilityComponent : BaseComponent<VisibilityComponentState, VisibilityComponentStateType>,
        IComponentAffectedByArea
    {
        /// <summary>
        /// Starts true in Awake, so a first refresh that also yields true dispatches nothing.
        /// </summary>
        private bool _visible;
        /// <summary>
        /// A set, so an area reported twice is held once and one RemoveArea call drops it entirely.
        /// </summary>
        private HashSet<VisibilityAreaComponent> _visibilityAreas;

        public bool Visible => _visible;

        /// <summary>
        /// World position used by areas to decide whether this object lies inside them.
        /// </summary>
        public Vector3 AffectedPoint => transform.position;

        protected override void Awake()
        {
            base.Awake();
            _visibilityAreas = new HashSet<VisibilityAreaComponent>();
            _visible = true;
        }

        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
            // The areas keep their membership up to date across states, so only the visibility
            // is recomputed for the new state.
            RefreshVisibility();
        }

        protected override void DeactivateCurrentState()
        {
        }

        /// <summary>
        /// Called by an area when this object enters it; visibility is recomputed immediately.
        /// </summary>
        public void AddArea(VisibilityAreaComponent visibilityAreaComponent)
        {
            _visibilityAreas.Add(visibilityAreaComponent);
            RefreshVisibility();
        }

        public void RemoveArea(VisibilityAreaComponent visibilityAreaComponent)
        {
            _visibilityAreas.Remove(visibilityAreaComponent);
            RefreshVisibility();
        }

        private void RefreshVisibility()
        {
            // Areas may register before any state is active; the set still records them and the
            // next activation applies them.
            if (CurrentState == null)
                return;
            
            bool newValue;
            switch (CurrentState.StateType)
            {
                // No areas means visible; otherwise at least one Show area is needed. For example,
                // two areas both with a non-Show effect give false, and adding one Show area makes
                // it true again.
                case VisibilityComponentStateType.Visible:
                    newValue = _visibilityAreas.Count == 0 ||
                               _visibilityAreas.Any(area => area.VisibilityAreaEffect == VisibilityAreaEffect.Show);
                    break;
                default:
                    // Any state type other than Visible is rejected, so a new state type must get
                    // its own case here.
                    throw new ArgumentOutOfRangeException();
            }

            // Unchanged value: no event, so repeated area updates stay silent.
            if (_visible == newValue)
                return;

            _visible = newValue;

            SceneSingleton<EventManager>.Instance.DispatchEvent(new VisibilityComponentEvent(
                _visible ? VisibilityComponentEventType.Visible : VisibilityComponentEventType.Invisible,
                this));
        }
    }
}
