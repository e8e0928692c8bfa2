/*
 * Serializable state holding the list of UI element placements; the property returns that same
 * list, not a copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
	[Serializable]
	public class UIElementsPositionsComponentState : BaseComponentState<UIElementsPositionsComponentStateType> {
		[SerializeField]
		private List<UIElementPosition> _elementsPositions;

		public List<UIElementPosition> ElementsPositions => _elementsPositions;
	}
}
