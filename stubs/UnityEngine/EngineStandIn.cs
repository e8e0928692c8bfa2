// Stand-in for the Unity engine: the frame loop and scene controls for whoever plays the engine's part (tests, examples).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineStandIn
    {
        private static readonly List<Object> PendingDestroys = new List<Object>();

        internal static bool InFrame { get; private set; }

        internal static bool InEndOfFrame { get; private set; }

        // Number of frames run so far; Tick increments it first.
        public static int Frame { get; private set; }

        // Runs one frame: time, Start, Update, coroutines, end-of-frame coroutines, deferred destroys, input reset.
        public static void Tick(float deltaTime)
        {
            if (InFrame)
            {
                throw new InvalidOperationException("Tick cannot be called from inside a frame.");
            }
            InFrame = true;
            try
            {
                Frame++;
                Time.Advance(deltaTime);
                Input.BeginFrame();
                foreach (var behaviour in Scene.Behaviours.ToArray())
                {
                    if (!behaviour.HasStarted && behaviour.isActiveAndEnabled)
                    {
                        behaviour.HasStarted = true;
                        Messages.Send(behaviour, "Start");
                    }
                }
                foreach (var behaviour in Scene.Behaviours.ToArray())
                {
                    if (behaviour.HasStarted && behaviour.isActiveAndEnabled)
                    {
                        Messages.Send(behaviour, "Update");
                    }
                }
                CoroutineScheduler.ResumeAfterUpdate();
                InEndOfFrame = true;
                CoroutineScheduler.ResumeAtEndOfFrame();
                while (PendingDestroys.Count > 0)
                {
                    var batch = PendingDestroys.ToArray();
                    PendingDestroys.Clear();
                    foreach (var obj in batch)
                    {
                        Scene.DestroyNow(obj);
                    }
                }
                Input.EndFrame();
            }
            finally
            {
                InFrame = false;
                InEndOfFrame = false;
            }
        }

        // Ticks until that much unscaled time has passed: round(seconds / step) frames of step.
        public static void Run(float seconds, float step = 0.02f)
        {
            int frames = (int)Math.Round(seconds / step);
            for (int i = 0; i < frames; i++)
            {
                Tick(step);
            }
        }

        // Destroys every scene object at once (messages sent) and clears time, input and scheduler state.
        public static void Reset()
        {
            InFrame = false;
            InEndOfFrame = false;
            PendingDestroys.Clear();
            // As on a scene unload, every object is disabled before any is destroyed.
            foreach (var gameObject in Scene.GameObjects.ToArray())
            {
                if (!gameObject.IsDestroyed && ReferenceEquals(gameObject.transform.parent, null))
                {
                    gameObject.SetActive(false);
                }
            }
            for (int pass = 0; pass < 10 && Scene.GameObjects.Count > 0; pass++)
            {
                foreach (var gameObject in Scene.GameObjects.ToArray())
                {
                    if (!gameObject.IsDestroyed && ReferenceEquals(gameObject.transform.parent, null))
                    {
                        Scene.DestroyNow(gameObject);
                    }
                }
            }
            Scene.GameObjects.Clear();
            Scene.Behaviours.Clear();
            PendingDestroys.Clear();
            CoroutineScheduler.Clear();
            Time.Reset();
            Random.InitState(Random.DefaultSeed);
            Input.Reset();
            Frame = 0;
        }

        // Sets a field of any access level, searched from the object's type up through its base types.
        public static void SetField(object target, string fieldName, object value)
        {
            FindField(target, fieldName).SetValue(target, value);
        }

        // Sets several fields at once and hands the target back.
        public static T SetFields<T>(T target, params (string Name, object Value)[] fields)
        {
            foreach (var field in fields)
            {
                SetField(target, field.Name, field.Value);
            }
            return target;
        }

        // Makes a serialized object (plain [Serializable] data or a ScriptableObject asset) as the
        // deserializer leaves it, then sets the given fields: the scene loader's job.
        public static T Create<T>(params (string Name, object Value)[] fields)
        {
            object target;
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                target = ScriptableObject.CreateInstance(typeof(T));
            }
            else
            {
                target = Serializer.CreateEmpty(typeof(T));
                Serializer.FillNullFields(target);
            }
            return SetFields((T)target, fields);
        }

        // Reads a field of any access level, searched like SetField.
        public static object GetField(object target, string fieldName)
        {
            return FindField(target, fieldName).GetValue(target);
        }

        public static void PressMouseButton(int button, Vector3 screenPosition)
        {
            Input.QueueMouseButton(button, screenPosition);
        }

        internal static void DeferDestroy(Object obj)
        {
            if (!PendingDestroys.Contains(obj))
            {
                PendingDestroys.Add(obj);
            }
        }

        private static FieldInfo FindField(object target, string fieldName)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
                | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, flags);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(target.GetType().FullName, fieldName);
        }
    }
}
