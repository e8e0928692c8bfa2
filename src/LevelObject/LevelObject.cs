using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// An object of the level with named states. Switching the state switches every component of
    /// the object and arms the new state's triggered transitions.
    /// </summary>
    [DisallowMultipleComponent]
    public class LevelObject : MonoBehaviour, IOnLevelMouseHandler
    {
        [SerializeField]
        private int _prefabId;

        [SerializeField]
        private int _instanceId;

        [SerializeField, CoreTag]
        private TagCollection _tags;

        [SerializeField]
        private int _mouseHandlerPriority = 1;

        [SerializeField]
        private List<LevelObjectState> _states;

        [SerializeField, StatesListSelector]
        private string _startStateName;

        private bool _started;

        /// <summary>
        /// Counts switches, so a switch can tell that a transition switched the object again.
        /// </summary>
        private int _switchCount;

        public int PrefabId => _prefabId;
        public int InstanceId => _instanceId;
        public ITagCollection TagCollection => _tags;
        public LevelObjectState CurrentState { get; private set; }

        public string CurrentStateName
        {
            get => CurrentState?.Name;
            set => SwitchState(value);
        }

        public int GetMouseHandlerPriority()
        {
            return _mouseHandlerPriority;
        }

        /// <summary>
        /// A pooled object enabled again enters its start state at once, since its components
        /// woke long ago.
        /// </summary>
        private void OnEnable()
        {
            EventManager.Instance.AddEventListener<TriggeredStateTransitionEvent>(OnTransitionEvent);
            if (_started)
            {
                CurrentStateName = _startStateName;
            }
        }

        /// <summary>
        /// Every component has had Awake by now. A state set before Start, for example by the
        /// producer that made this object, is kept.
        /// </summary>
        private void Start()
        {
            _started = true;
            if (CurrentState == null)
            {
                CurrentStateName = _startStateName;
            }
        }

        private void OnDisable()
        {
            LeaveState();
            EventManager.Instance?.RemoveEventListener<TriggeredStateTransitionEvent>(OnTransitionEvent);
            EventManager.Instance?.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Disabled, this));
        }

        /// <summary>
        /// The new state's transitions are armed before the components complete their activation,
        /// so they hear what the components report on entering it. A transition taken meanwhile
        /// ends this switch.
        /// </summary>
        private void SwitchState(string stateName)
        {
            var switchNumber = ++_switchCount;
            LeaveState();
            CurrentState = _states.Find(state => state.Name == stateName);

            var components = GetComponents<IBaseComponent>();
            foreach (var component in components)
            {
                component.Activate(stateName);
            }

            if (CurrentState != null)
            {
                foreach (var transition in CurrentState.Transitions)
                {
                    transition.SetupTriggerHandler(this);
                    transition.Active = true;
                }
            }

            foreach (var component in components)
            {
                component.CompleteActivation();
                if (_switchCount != switchNumber)
                {
                    return;
                }
            }

            EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.StateChanged, this));
        }

        private void LeaveState()
        {
            if (CurrentState != null)
            {
                foreach (var transition in CurrentState.Transitions)
                {
                    transition.Active = false;
                }
            }

            foreach (var component in GetComponents<IBaseComponent>())
            {
                component.Deactivate();
            }

            CurrentState = null;
        }

        /// <summary>
        /// Takes a completed transition of the current state: the target is the described object
        /// or this one, moved by the offset and switched to the target state.
        /// </summary>
        private void OnTransitionEvent(TriggeredStateTransitionEvent transitionEvent)
        {
            if (transitionEvent.EventSubtype != TriggeredStateTransitionEventType.TriggersComplete ||
                CurrentState == null || !CurrentState.Transitions.Contains(transitionEvent.Target))
            {
                return;
            }

            var description = transitionEvent.Target.TransitionDescription;
            var target = description.TargetLevelObject != null ? description.TargetLevelObject.GetComponent<LevelObject>() : this;
            target.transform.position += description.TransformOffset;
            target.CurrentStateName = description.TargetStateName;
        }
    }
}
