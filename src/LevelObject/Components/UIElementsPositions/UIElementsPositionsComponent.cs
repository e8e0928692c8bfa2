/*
 * While a state is active, indexes its element placements by prefab so GetUIElementPositionFor can
 * answer with one lookup. Activation fills the index and deactivation empties it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
	[DisallowMultipleComponent]
	public class UIElementsPositionsComponent : BaseComponent<UIElementsPositionsComponentState, UIElementsPositionsComponentStateType>
	{
		private Dictionary<GameObject, UIElementPosition> _activeElementPositions;
		
		protected override void Awake()
		{
			base.Awake();
			_activeElementPositions = new Dictionary<GameObject, UIElementPosition>();
		}
		protected override void ActivateCurrentState()
		{
			foreach (UIElementPosition element in CurrentState.ElementsPositions)
			{
				// Dictionary.Add throws when a state lists the same prefab twice, so each prefab
				// may appear only once.
				_activeElementPositions.Add(element.ElementPrefab, element);
			}
		}
		protected override void OnActivationComplete() { }
		protected override void DeactivateCurrentState()
		{
			_activeElementPositions.Clear();
		}

		public UIElementPosition GetUIElementPositionFor(GameObject elementPrefab)
		{
			// A prefab that is not in the active state gives null.
			return _activeElementPositions.ContainsKey(elementPrefab) ? _activeElementPositions[elementPrefab] : null;
		}
	}
}
