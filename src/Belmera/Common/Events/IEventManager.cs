/*
 * Contract of the event bus: listeners are added, removed and called per event type.
 */
using System;

namespace Belmera.Common.Events
{
    public interface IEventManager
    {
        void AddEventListener<T>(Action<T> listener);
        void RemoveEventListener<T>(Action<T> listener);
        void DispatchEvent<T>(T dispatchedEvent);
    }
}
