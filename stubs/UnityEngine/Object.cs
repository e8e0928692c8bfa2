// Stand-in for the Unity engine: the base Object (identity, Unity's null rule, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;

        private readonly int _instanceId = ++s_nextInstanceId;
        private string _name = string.Empty;

        internal bool IsDestroyed;

        // Set while OnDisable/OnDestroy run during a destroy, so Find* no longer sees the object.
        internal bool IsBeingDestroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Copies a game object with its children.
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            // Only GameObjects can be copied here; Unity's Instantiate also accepts components and
            // other Objects, and has overloads that take a position and rotation.
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.CloneGameObject(original, parent);
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            // When no frame is running, the object is destroyed at once; Unity always delays
            // Destroy until after the current Update loop.
            if (EngineStandIn.InFrame)
            {
                EngineStandIn.DeferDestroy(obj);
                return;
            }
            Scene.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var gameObject in Scene.GameObjects.ToArray())
            {
                if (gameObject.IsDestroyed || gameObject.IsBeingDestroyed || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (gameObject is T asT)
                {
                    result.Add(asT);
                }
                foreach (var component in gameObject.Components)
                {
                    if (component is T found && !component.IsDestroyed && !component.IsBeingDestroyed)
                    {
                        result.Add(found);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
