// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (enabled state, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        // Awake has been sent (or was due and run); OnDestroy is only sent to such components.
        internal bool HasAwoken;

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public override string name
        {
            get => !ReferenceEquals(_gameObject, null) ? _gameObject.name : base.name;
            set
            {
                if (!ReferenceEquals(_gameObject, null))
                {
                    _gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        // OnEnable has been sent and OnDisable not yet: the behaviour is live in the scene.
        internal bool IsEnabledInScene;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (IsDestroyed || !HasAwoken || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Scene.SendEnable(this);
                }
                else
                {
                    Scene.SendDisable(this);
                }
            }
        }

        public bool isActiveAndEnabled => IsEnabledInScene && !IsDestroyed;
    }

    /// <summary>
    /// Only the IEnumerator StartCoroutine and the Coroutine StopCoroutine exist in the stub, while
    /// Unity's MonoBehaviour also has string overloads and StopAllCoroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool HasStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (IsDestroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineScheduler.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.Owner, this))
            {
                CoroutineScheduler.Stop(routine);
            }
        }
    }
}
