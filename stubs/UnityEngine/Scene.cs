// Stand-in for the Unity engine: the scene's object registry and the messages sent on activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Scene
    {
        public static readonly List<GameObject> GameObjects = new List<GameObject>();
        public static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        public static void AwakeAndEnable(Component component)
        {
            if (!component.HasAwoken)
            {
                component.HasAwoken = true;
                Messages.Send(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && !component.IsDestroyed
                && component.gameObject.activeInHierarchy)
            {
                SendEnable(behaviour);
            }
        }

        public static void SendEnable(Behaviour behaviour)
        {
            if (behaviour.IsEnabledInScene)
            {
                return;
            }
            behaviour.IsEnabledInScene = true;
            Messages.Send(behaviour, "OnEnable");
        }

        public static void SendDisable(Behaviour behaviour)
        {
            if (!behaviour.IsEnabledInScene)
            {
                return;
            }
            behaviour.IsEnabledInScene = false;
            Messages.Send(behaviour, "OnDisable");
        }

        // Sends the messages due after gameObject's activeInHierarchy may have changed.
        public static void OnActivityChanged(GameObject gameObject, bool wasActive)
        {
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive)
            {
                Activate(gameObject);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(gameObject);
            }
        }

        private static void Activate(GameObject gameObject)
        {
            foreach (var component in gameObject.Components.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                if (!component.IsDestroyed)
                {
                    AwakeAndEnable(component);
                }
            }
            foreach (var child in gameObject.transform.Children.ToArray())
            {
                if (gameObject.activeInHierarchy && child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // OnDisable to every live behaviour of the subtree and all its coroutines stopped.
        private static void Deactivate(GameObject gameObject)
        {
            foreach (var component in gameObject.Components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    SendDisable(behaviour);
                }
                if (component is MonoBehaviour monoBehaviour)
                {
                    CoroutineScheduler.StopAll(monoBehaviour);
                }
            }
            foreach (var child in gameObject.transform.Children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        public static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed || obj.IsBeingDestroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject gameObject:
                    DestroyGameObject(gameObject);
                    break;
                case Transform transform:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject '"
                        + transform.name + "' instead.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                default:
                    obj.IsBeingDestroyed = true;
                    Messages.Send(obj, "OnDestroy");
                    obj.IsDestroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            CollectSubtree(root, all);
            foreach (var gameObject in all)
            {
                gameObject.IsBeingDestroyed = true;
                foreach (var component in gameObject.Components)
                {
                    component.IsBeingDestroyed = true;
                }
            }
            Deactivate(root);
            foreach (var gameObject in all)
            {
                foreach (var component in gameObject.Components.ToArray())
                {
                    if (component.HasAwoken && !component.IsDestroyed)
                    {
                        Messages.Send(component, "OnDestroy");
                    }
                }
            }
            foreach (var gameObject in all)
            {
                foreach (var component in gameObject.Components.ToArray())
                {
                    MarkComponentDestroyed(component);
                }
                gameObject.IsDestroyed = true;
                GameObjects.Remove(gameObject);
            }
            root.transform.SetParentRaw(null);
        }

        private static void DestroyComponent(Component component)
        {
            component.IsBeingDestroyed = true;
            if (component is Behaviour behaviour)
            {
                SendDisable(behaviour);
            }
            if (component is MonoBehaviour monoBehaviour)
            {
                CoroutineScheduler.StopAll(monoBehaviour);
            }
            if (component.HasAwoken)
            {
                Messages.Send(component, "OnDestroy");
            }
            MarkComponentDestroyed(component);
            component.gameObject.Components.Remove(component);
        }

        private static void MarkComponentDestroyed(Component component)
        {
            component.IsDestroyed = true;
            if (component is MonoBehaviour monoBehaviour)
            {
                CoroutineScheduler.StopAll(monoBehaviour);
                Behaviours.Remove(monoBehaviour);
            }
        }

        private static void CollectSubtree(GameObject gameObject, List<GameObject> result)
        {
            result.Add(gameObject);
            foreach (var child in gameObject.transform.Children)
            {
                CollectSubtree(child.gameObject, result);
            }
        }
    }

    // Finds message methods (Awake, Start, ...) by name, as the engine does, and invokes them.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            if (Cache.TryGetValue(key, out var method))
            {
                return method;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly;
            for (var current = type; current != null && method == null; current = current.BaseType)
            {
                method = current.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (method != null && method.IsGenericMethodDefinition)
                {
                    method = null;
                }
            }
            Cache[key] = method;
            return method;
        }

        public static void Send(Object target, string name)
        {
            var method = Find(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            // The returned value is dropped, so a message written as an IEnumerator, such as a
            // coroutine Start, never runs its body; Unity would start it as a coroutine.
            object result;
            try
            {
                result = method.Invoke(target, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // An exception from a message goes up to the caller with its original stack trace;
                // Unity logs such an exception and carries on.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
