/*
 * Describes state transitions that fire when a trigger completes, and triggers that filter events
 * by level object. TriggeredStateTransition gets its single handler from SetupTriggerHandler,
 * which must run before Active is set. Setting Active starts or stops that handler and its event
 * listener. When the handler reports an event while complete, a TriggeredStateTransitionEvent of
 * type TriggersComplete carrying the transition is dispatched. TriggerWithLevelObject checks each
 * event's level object according to TargetType. Its TriggerOwner mode needs the handler built with
 * an owner, which TriggerWithLevelObjectHandler stores.
 */
using System.Collections.Generic;
using UnityEngine;
using Belmera.Common.Triggers;
using Belmera.Utils.Tags;
using UnityEngine.Serialization;
using Belmera.Utils.Singleton;
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject
{
    [System.Serializable]
    public class StateTransitionDescription
    {
        public string TargetStateName => _targetStateName;
        public GameObject TargetLevelObject => _targetLevelObject;
        public Vector3 TransformOffset => _transformOffset;

        [SerializeField] private GameObject _targetLevelObject;
        /// <summary>
        /// nameof ties the selector to the field holding the level object whose states are listed.
        /// </summary>
        [SerializeField, StatesListSelector(targetGameObject: nameof(_targetLevelObject))] private string _targetStateName;
        [SerializeField] private Vector3 _transformOffset;
    }

    [System.Serializable]
    public class TriggeredStateTransition
    {
        public bool Active
        {
            set 
            {
                if (value)
                {
                    // With no descriptions, enabling neither registers the listener nor starts the
                    // handler.
                    if (_states == null || _states.Count == 0)
                        return;

                    // Registering first means any event the handler dispatches from Start is
                    // already heard.
                    SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
                    _triggerHandler.Start();
                    return;
                }

                // Assumes SetupTriggerHandler has already assigned _triggerHandler.
                _triggerHandler.Stop();
                SceneSingleton<EventManager>.Instance.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            }
        }

        /// <summary>
        /// The int overload of Random.Range excludes the upper bound, so Count 3 yields index 0, 1
        /// or 2. Each read may return a different entry, and the list must not be empty.
        /// </summary>
        public StateTransitionDescription TransitionDescription => _states[Random.Range(0, _states.Count)];

        [SerializeField, System.Obsolete("Remove after RescueTeam")] private List<BaseTrigger> _triggers;
        [SerializeField] private BaseTrigger _trigger;
        /// <summary>
        /// Values serialized under the name _transitions still load into this field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("_transitions")] private List<StateTransitionDescription> _states;
        private ITriggerHandler _triggerHandler;

        public void SetupTriggerHandler(LevelObject owner)
        {
            // The owner-bound overload is required for TriggerOwner, because
            // TriggerWithLevelObject.GetHandler() throws in that mode.
            var triggerWithLevelObject = _trigger as ITriggerWithLevelObject;
            if (triggerWithLevelObject != null && triggerWithLevelObject.TargetType == TriggerWithLevelObjectType.TriggerOwner)
            {
                _triggerHandler = triggerWithLevelObject.GetHandler(owner);
                return;
            }

            _triggerHandler = _trigger.GetHandler();
        }

        private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (_triggerHandler != triggerHandlerEvent.Target)
                return;

            // Other events from this handler pass without a dispatch until it reports completion.
            if (_triggerHandler.IsComplete)
                SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggeredStateTransitionEvent(TriggeredStateTransitionEventType.TriggersComplete, this));
        }

        public ITriggerHandler TriggerHandler => _triggerHandler;
    }

    public class TriggeredStateTransitionEvent : BaseEvent<TriggeredStateTransitionEventType, TriggeredStateTransition>
    {
        public TriggeredStateTransitionEvent(TriggeredStateTransitionEventType eventSubtype, TriggeredStateTransition target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }

    public class TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget> : TriggerHandler<TEvent, TEventType, TEventTarget>
        where TEvent : BaseEvent<TEventType, TEventTarget>
        where TEventType : struct, System.IConvertible
    {
        public LevelObject TargetLevelObject {get; protected set;}

        /// <summary>
        /// Here TargetLevelObject stays null, so TriggerOwner matching would compare against null.
        /// </summary>
        public TriggerWithLevelObjectHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger) : base(neededCount, eventType, trigger){}
        public TriggerWithLevelObjectHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger, LevelObject targetLevelObject) : base(neededCount, eventType, trigger)
        {
            TargetLevelObject = targetLevelObject;
        }
    }

    public abstract class TriggerWithLevelObject<TEvent, TEventType, TEventTarget> : Trigger<TEvent, TEventType, TEventTarget>, ITriggerWithLevelObject
        where TEvent : BaseEvent<TEventType, TEventTarget>
        where TEventType : struct, System.IConvertible
    {
        public TriggerWithLevelObjectType TargetType => _targetType;

        [SerializeField] private TriggerWithLevelObjectType _targetType;
        [SerializeField, HideInInspector] private TagCollection _targetTags;
        [SerializeField, HideInInspector] private int _targetPrefabId;
        [SerializeField, HideInInspector] private int _targetInstanceId;

        public override ITriggerHandler GetHandler()
        {
            // TriggerOwner needs an owner to match against, so the parameterless path refuses it.
            if (_targetType == TriggerWithLevelObjectType.TriggerOwner)
                throw new System.NotImplementedException("For trigger type 'TriggerOwner' you need to call GetHandler(LevelObject levelObject) instead");

            return base.GetHandler();
        }
        public virtual ITriggerHandler GetHandler(LevelObject levelObject)
        {
            // The handler keeps the owner so EventFitsConditions can compare each event's level
            // object with it.
            return new TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget>(NeededCount, EventType, this, levelObject);
        }
        public override bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TEventType, TEventTarget> triggerHandler)
        {
            switch (_targetType)
            {
                case TriggerWithLevelObjectType.Any:
                    return true;
                case TriggerWithLevelObjectType.TriggerOwner:
                    // The cast assumes the handler came from GetHandler(LevelObject).
                    return GetEventLevelObject(triggerEvent) == ((TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget>)triggerHandler).TargetLevelObject;
                case TriggerWithLevelObjectType.Deprecated:
                    // An instance id of 0 means matching by prefab instead. For example, with
                    // _targetPrefabId 7, any level object with PrefabId 7 fits.
                    return _targetInstanceId == 0 ? GetEventLevelObject(triggerEvent).PrefabId == _targetPrefabId : GetEventLevelObject(triggerEvent).InstanceId == _targetInstanceId;
                case TriggerWithLevelObjectType.LevelObjectWithTags:
                    return GetEventLevelObject(triggerEvent).TagCollection.HasIntersection(_targetTags);
            }

            // Any enum value without a case matches no event.
            return false;
        }

        /// <summary>
        /// Each subclass maps its event to the level object the event concerns.
        /// </summary>
        protected abstract LevelObject GetEventLevelObject(TEvent triggerEvent);

    }
}
