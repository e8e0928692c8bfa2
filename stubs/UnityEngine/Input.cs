// Stand-in for the Unity engine: Input (presses queued by EngineStandIn, seen during one frame) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        R = 114,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<int> QueuedButtons = new HashSet<int>();
        private static readonly HashSet<KeyCode> QueuedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<int> Buttons = new HashSet<int>();
        private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        private static Vector3 s_queuedMousePosition;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return Buttons.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Keys.Contains(key);
        }

        internal static void QueueMouseButton(int button, Vector3 screenPosition)
        {
            QueuedButtons.Add(button);
            s_queuedMousePosition = screenPosition;
        }

        internal static void QueueKey(KeyCode key)
        {
            QueuedKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            if (QueuedButtons.Count > 0)
            {
                mousePosition = s_queuedMousePosition;
            }
            Buttons.UnionWith(QueuedButtons);
            Keys.UnionWith(QueuedKeys);
            QueuedButtons.Clear();
            QueuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            Buttons.Clear();
            Keys.Clear();
        }

        internal static void Reset()
        {
            QueuedButtons.Clear();
            QueuedKeys.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
            s_queuedMousePosition = Vector3.zero;
        }
    }
}
