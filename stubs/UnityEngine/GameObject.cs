// Stand-in for the Unity engine: GameObject (activation, components and their lookup).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            Components.Add(transform);
            Scene.GameObjects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (IsDestroyed || !_activeSelf)
                {
                    return false;
                }
                var parent = transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || IsDestroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Scene.OnActivityChanged(this, wasActive);
        }

        // Sets the flag without messages; used while a clone is being built.
        internal void SetActiveRaw(bool value)
        {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("Cannot add component of type " + componentType + ".");
            }
            if (componentType == typeof(Transform))
            {
                Debug.LogError("A GameObject already has a Transform.");
                return null;
            }
            // Neither DisallowMultipleComponent nor RequireComponent is consulted in the stub,
            // while Unity refuses a second component of a disallowed type and adds required
            // components first.
            var component = AddComponentRaw(componentType);
            Serializer.FillNullFields(component);
            if (activeInHierarchy)
            {
                Scene.AwakeAndEnable(component);
            }
            return component;
        }

        // Creates and attaches a component without filling fields or sending messages.
        internal Component AddComponentRaw(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Scene.Behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in Components)
            {
                if (component is T found && !component.IsDestroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var component in Components)
            {
                if (component is T found && !component.IsDestroyed)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // The stub also searches inactive parents, while Unity's GetComponentInParent without
            // includeInactive returns only components on active GameObjects.
            for (var current = transform; !ReferenceEquals(current, null); current = current.parent)
            {
                var found = current.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject gameObject, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return;
            }
            result.AddRange(gameObject.GetComponents<T>());
            foreach (var child in gameObject.transform.Children)
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }
    }
}
