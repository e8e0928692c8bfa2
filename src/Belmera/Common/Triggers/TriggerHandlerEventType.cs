/*
 * TriggerHandler dispatches Update on every count and Complete once.
 */
namespace Belmera.Common.Triggers
{
    public enum TriggerHandlerEventType
    {
        TriggerHandlerStart,
        TriggerHandlerUpdate,
        TriggerHandlerComplete
    }
}
