/*
 * Serializable tooltip data set in the inspector: a tag collection marked CoreTag and a tooltip
 * text marked as a localization key, both exposed read-only.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tooltip
{
	[Serializable]
	public class TooltipComponentState : BaseComponentState<TooltipComponentStateType>
	{
		[SerializeField,CoreTag]
		private TagCollection _tags;
		[SerializeField,LocalizationKey]
		private string _tooltipText;

		public TagCollection Tags => _tags;
		public string TooltipText => _tooltipText;
	}
}
