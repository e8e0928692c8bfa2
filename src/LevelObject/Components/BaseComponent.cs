using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components
{
    /// <summary>
    /// A component of a level object. It is active while the object is in a state one of its own
    /// states serves.
    /// </summary>
    public abstract class BaseComponent<TState, TStateType> : MonoBehaviour, IBaseComponent
        where TState : BaseComponentState<TStateType>
    {
        [SerializeField]
        private List<TState> _states;

        public bool Active => CurrentState != null;
        public LevelObject LevelObject { get; private set; }

        protected IEnumerable<TState> ComponentStates => _states;
        protected TState CurrentState { get; private set; }

        protected virtual void Awake()
        {
            LevelObject = GetComponent<LevelObject>();
        }

        public void Activate(string levelObjectStateName)
        {
            CurrentState = _states.FirstOrDefault(state => state.LevelObjectStates.Contains(levelObjectStateName));
            if (CurrentState != null)
            {
                ActivateCurrentState();
            }
        }

        public void CompleteActivation()
        {
            if (CurrentState != null)
            {
                OnActivationComplete();
            }
        }

        /// <summary>
        /// CurrentState is still set while DeactivateCurrentState runs.
        /// </summary>
        public void Deactivate()
        {
            if (CurrentState == null)
            {
                return;
            }

            DeactivateCurrentState();
            CurrentState = null;
        }

        protected abstract void ActivateCurrentState();
        protected abstract void OnActivationComplete();
        protected abstract void DeactivateCurrentState();
    }
}
