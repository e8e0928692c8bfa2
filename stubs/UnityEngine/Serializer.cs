// Stand-in for the Unity engine: serialized-field rules, the deserializer's filling of null fields, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// The engine's [Serializable] / [NonSerialized] rules are read from the type and field flags.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops at this depth, which is shallower than Unity's serializer, whose limit is
        /// 10 levels.
        /// </summary>
        private const int MaxDepth = 7;

        private static readonly Dictionary<Type, FieldInfo[]> FieldsCache = new Dictionary<Type, FieldInfo[]>();

        // Instance, not readonly, not [NonSerialized], and public or [SerializeField] / [SerializeReference].
        public static FieldInfo[] SerializedFields(Type type)
        {
            if (FieldsCache.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var result = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly;
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (var field in current.GetFields(flags))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true) || IsReference(field))
                    {
                        result.Add(field);
                    }
                }
            }
            cached = result.ToArray();
            FieldsCache[type] = cached;
            return cached;
        }

        private static bool IsReference(FieldInfo field)
        {
            return field.IsDefined(typeof(SerializeReference), true);
        }

        public static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A plain [Serializable] class the engine stores inline (not an Object, not a system collection).
        public static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsArray
                && (type.Attributes & TypeAttributes.Serializable) != 0
                && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type)
                && type != typeof(string)
                && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        private static bool IsSerializableStruct(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum
                && (type.Attributes & TypeAttributes.Serializable) != 0;
        }

        // Whether the engine would store a field of this type.
        private static bool IsStorableType(Type type, bool allowCollection = true)
        {
            // decimal counts as storable here, though Unity's serializer does not store decimal
            // fields.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type) || IsSerializableClass(type) || IsSerializableStruct(type))
            {
                return true;
            }
            if (allowCollection && type.IsArray && type.GetArrayRank() == 1)
            {
                return IsStorableType(type.GetElementType(), false);
            }
            if (allowCollection && IsList(type))
            {
                return IsStorableType(type.GetGenericArguments()[0], false);
            }
            return false;
        }

        public static object CreateEmpty(Type type)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsValueType
                || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static bool NeedsFilling(Type type)
        {
            return IsSerializableClass(type) || type.IsArray || IsList(type);
        }

        // Fills null serialized fields of [Serializable] class, List and array type, recursively.
        public static void FillNullFields(object target)
        {
            FillNullFields(target, 0);
        }

        private static void FillNullFields(object target, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                if (IsReference(field) || !IsStorableType(type))
                {
                    continue;
                }
                var value = field.GetValue(target);
                if (value == null && NeedsFilling(type))
                {
                    value = CreateEmpty(type);
                    field.SetValue(target, value);
                }
                if (value == null)
                {
                    continue;
                }
                if (IsSerializableClass(type))
                {
                    FillNullFields(value, depth + 1);
                }
                else if (IsSerializableStruct(type) && HasReferenceFields(type))
                {
                    FillNullFields(value, depth + 1);
                    field.SetValue(target, value);
                }
                else if (value is IList list)
                {
                    foreach (var item in list)
                    {
                        if (item != null && IsSerializableClass(item.GetType()))
                        {
                            FillNullFields(item, depth + 1);
                        }
                    }
                }
            }
        }

        private static bool HasReferenceFields(Type type)
        {
            foreach (var field in SerializedFields(type))
            {
                if (!field.FieldType.IsValueType || HasReferenceFields(field.FieldType))
                {
                    return true;
                }
            }
            return false;
        }

        // Copies the serialized fields of source into target (same type), remapping Object references.
        public static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                if (!IsReference(field) && !IsStorableType(field.FieldType))
                {
                    continue;
                }
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object reference)
            {
                return map.TryGetValue(reference, out var copy) ? copy : reference;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type == typeof(decimal))
            {
                return value;
            }
            if (type.IsValueType)
            {
                // value is a fresh box: fix its inner references in place.
                if (depth < MaxDepth && HasReferenceFields(type))
                {
                    CopyFields(value, value, map, depth + 1);
                }
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                var source = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, source.Count);
                foreach (var item in source)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            // Each occurrence of a [SerializeReference] value gets its own copy, so two fields
            // that shared one instance stop sharing it; Unity keeps such sharing within an object.
            var instance = CreateEmpty(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }

    // Builds the copies made by Object.Instantiate.
    internal static class Cloner
    {
        public static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneStructure(original, map);
            clone.SetActiveRaw(false);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    Serializer.CopyFields(pair.Key, pair.Value, map);
                    Serializer.FillNullFields(pair.Value);
                }
            }
            clone.name = original.name + "(Clone)";
            if (!ReferenceEquals(parent, null))
            {
                clone.transform.SetParent(parent, false);
            }
            clone.SetActive(original.activeSelf);
            return clone;
        }

        private static GameObject CloneStructure(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name);
            clone.SetActiveRaw(original.activeSelf);
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (var component in original.Components)
            {
                if (component is Transform || component.IsDestroyed)
                {
                    continue;
                }
                map[component] = clone.AddComponentRaw(component.GetType());
            }
            foreach (var child in original.transform.Children)
            {
                var childClone = CloneStructure(child.gameObject, map);
                childClone.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }
    }
}
