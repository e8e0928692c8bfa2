/*
 * Trigger asset that fires on units base events only when the number of units on the base,
 * optionally filtered by tags, passes a configured comparison.
 */
using Belmera.Common.Triggers;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
	[CreateAssetMenu(menuName = "Belmera/Trigger/Units base trigger", fileName = "UnitsBaseTrigger")]
	public class UnitsBaseComponentTrigger : TriggerWithLevelObject<UnitsBaseComponentEvent, UnitsBaseComponentEventType, UnitsBaseComponent>
	{
		[SerializeField]
		private ValueComparer _unitsCount;
		[SerializeField]
		private TagCollection _unitsTags;

		public override bool EventFitsConditions(UnitsBaseComponentEvent triggerEvent, TriggerHandler<UnitsBaseComponentEvent, UnitsBaseComponentEventType, UnitsBaseComponent> triggerHandler)
		{
			// The count check runs first, so the base conditions are evaluated only when the
			// comparer accepts the count; an empty tag set counts every unit on the base.
			return _unitsCount.IsValidValue(triggerEvent.Target.GetUnitsOnBaseCount(_unitsTags)) && base.EventFitsConditions(triggerEvent, triggerHandler);
		}

		protected override LevelObject GetEventLevelObject(UnitsBaseComponentEvent triggerEvent) { return triggerEvent.Target.LevelObject; }
	}
}
