/*
 * Bus event for a trigger handler's progress; its target is the handler itself.
 */
using Belmera.Common.Events;

namespace Belmera.Common.Triggers
{
    public class TriggerHandlerEvent : BaseEvent<TriggerHandlerEventType, ITriggerHandler>
    {
        public TriggerHandlerEvent(TriggerHandlerEventType eventSubtype, ITriggerHandler target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
