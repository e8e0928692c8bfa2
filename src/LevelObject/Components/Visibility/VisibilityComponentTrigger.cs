/*
 * Asset-creatable trigger that reacts to VisibilityComponentEvent subtypes from level objects.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Visibility trigger", fileName = "VisibilityTrigger")]
    public class VisibilityComponentTrigger : TriggerWithLevelObject<VisibilityComponentEvent,
        VisibilityComponentEventType, VisibilityComponent>
    {
        /// <summary>
        /// Gives the base trigger the level object that owns the component which raised the event.
        /// </summary>
        protected override LevelObject GetEventLevelObject(VisibilityComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
