using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Events
{
    /// <summary>
    /// Scene-wide event bus. Listeners are kept by event type; a listener added twice is called
    /// twice, and a dispatch goes to the listeners present when it began.
    /// </summary>
    public class EventManager : SceneSingleton<EventManager>, IEventManager
    {
        private Dictionary<Type, List<Delegate>> _listeners;

        protected override void Init()
        {
            _listeners = new Dictionary<Type, List<Delegate>>();
        }

        public void AddEventListener<T>(Action<T> listener)
        {
            if (!_listeners.TryGetValue(typeof(T), out var listeners))
            {
                listeners = new List<Delegate>();
                _listeners.Add(typeof(T), listeners);
            }

            listeners.Add(listener);
        }

        public void RemoveEventListener<T>(Action<T> listener)
        {
            if (_listeners.TryGetValue(typeof(T), out var listeners))
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Listeners are called from a copy of the list, so a handler may add or remove listeners.
        /// </summary>
        public void DispatchEvent<T>(T dispatchedEvent)
        {
            if (!_listeners.TryGetValue(typeof(T), out var listeners))
            {
                return;
            }

            foreach (var listener in listeners.ToArray())
            {
                ((Action<T>)listener)(dispatchedEvent);
            }
        }
    }
}
