/*
 * Lets a level object board and leave transports by reacting to transport events from the global
 * event manager while a state is active. Transports whose level object fails the TransportTags
 * intersection check are ignored. On LandingStarted a nearby transport is asked to take the
 * passenger, and the transport is remembered if it accepts. On UnloadingStarted from that same
 * transport the passenger unloads itself and forgets it. Each outcome is reported as a
 * PassengerComponentEvent.
 */
using System;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Transport;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;

namespace Belmera.Game.LevelObject.Components.Passenger
{
    public class PassengerComponent : BaseComponent<PassengerComponentState, PassengerComponentStateType>
    {
        private TransportComponent _transport;

        public TransportComponent Transport => _transport;

        /// <summary>
        /// Reads CurrentState without a null check, so it needs an active state.
        /// </summary>
        public PassengerExitPointType ExitPointType => CurrentState.ExitPointType;

        public ITagCollection DropPointTags => CurrentState.DropPointTags;

        protected override void ActivateCurrentState()
        {
            EventManager.Instance.AddEventListener<TransportComponentEvent>(OnTransportEvent);
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            EventManager.Instance?.RemoveEventListener<TransportComponentEvent>(OnTransportEvent);
        }

        private void OnTransportEvent(TransportComponentEvent transportEvent)
        {
            if (CurrentState == null)
            {
                return;
            }

            var transportComponent = transportEvent.Target;

            // The filter applies before the switch, so it covers every subtype, unloading
            // included.
            if (!CurrentState.TransportTags.HasIntersection(transportComponent.LevelObject.TagCollection))
            {
                return;
            }

            switch (transportEvent.EventSubtype)
            {
                case TransportComponentEventType.LandingStarted:
                    // PassengerPoint is local: it is rotated by this object's rotation, then
                    // offset by its position; local (1,0,0) with a 90° turn about Y at position
                    // (5,0,5) gives world (5,0,4).
                    if (!transportComponent.IsPointNear(transform.rotation * CurrentState.PassengerPoint +
                                                        transform.position))
                    {
                        break;
                    }

                    // The transport decides whether boarding succeeds; on refusal LandingFailed is
                    // sent and any earlier transport reference is dropped.
                    if (transportComponent.TakePassenger(this))
                    {
                        _transport = transportComponent;

                        EventManager.Instance.DispatchEvent(new PassengerComponentEvent(
                            PassengerComponentEventType.TransportArrived,
                            this));
                    }
                    else
                    {
                        EventManager.Instance.DispatchEvent(new PassengerComponentEvent(
                            PassengerComponentEventType.LandingFailed,
                            this));
                        _transport = null;
                    }

                    break;

                case TransportComponentEventType.UnloadingStarted:
                    // Only the transport this passenger boarded may unload it; unloading by other
                    // matching transports is ignored.
                    if (transportEvent.Target != _transport)
                    {
                        break;
                    }

                    _transport.UnloadPassenger(this);

                    EventManager.Instance.DispatchEvent(new PassengerComponentEvent(
                        PassengerComponentEventType.ExitFromTransport,
                        this));

                    // Cleared only after dispatch, so ExitFromTransport listeners can still read
                    // Transport.
                    _transport = null;

                    break;

                case TransportComponentEventType.LandingCompleted:
                case TransportComponentEventType.UnloadingComplete:
                    break;

                default:
                    // Any subtype without a case throws, so each new TransportComponentEventType
                    // needs a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
