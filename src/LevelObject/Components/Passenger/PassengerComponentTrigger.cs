/*
 * Trigger asset for passenger events that can also require the passenger's transport to share a
 * tag with a configured collection.
 */
namespace Belmera.Game.LevelObject.Components.Passenger
{
    using Belmera.Common.Triggers;
    using UnityEngine;
    using Utils.Tags;

    [CreateAssetMenu(menuName = "Belmera/Trigger/Passanger trigger", fileName = "PassangerTrigger")]
    public class PassengerComponentTrigger : TriggerWithLevelObject<PassengerComponentEvent, PassengerComponentEventType, PassengerComponent>
    {
        [SerializeField] private TagCollection _transport;

        public override bool EventFitsConditions(PassengerComponentEvent triggerEvent, TriggerHandler<PassengerComponentEvent, PassengerComponentEventType, PassengerComponent> triggerHandler)
        {
            // When no tags are configured or the passenger has no transport, the tag test is
            // skipped, so only the base conditions decide.
            if (_transport.Count == 0 || triggerEvent.Target.Transport == null)
            {
                return base.EventFitsConditions(triggerEvent, triggerHandler);
            }
            return triggerEvent.Target.Transport.LevelObject.TagCollection.HasIntersection(_transport) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(PassengerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
