// Stand-in for the Unity engine: Input (mouse presses queued by EngineStandIn, seen during one frame; no key is ever down) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        R = 114
    }

    public static class Input
    {
        private static readonly HashSet<int> QueuedButtons = new HashSet<int>();
        private static readonly HashSet<int> Buttons = new HashSet<int>();
        private static Vector3 s_queuedMousePosition;

        /// <summary>
        /// Changes only when a queued click begins a frame, and the last queued position wins;
        /// Unity updates it to follow the pointer every frame.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return Buttons.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        internal static void QueueMouseButton(int button, Vector3 screenPosition)
        {
            QueuedButtons.Add(button);
            s_queuedMousePosition = screenPosition;
        }

        internal static void BeginFrame()
        {
            if (QueuedButtons.Count > 0)
            {
                mousePosition = s_queuedMousePosition;
            }
            Buttons.UnionWith(QueuedButtons);
            QueuedButtons.Clear();
        }

        internal static void EndFrame()
        {
            Buttons.Clear();
        }

        internal static void Reset()
        {
            QueuedButtons.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
            s_queuedMousePosition = Vector3.zero;
        }
    }
}
