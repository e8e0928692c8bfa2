// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUIStyle) with nothing drawn.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public FontStyle fontStyle { get; set; }

        public int fontSize { get; set; }

        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public static class GUILayout
    {
        // Runs the window's contents once and keeps its rect.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            func?.Invoke(id);
            return screenRect;
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount)
        {
            return selected;
        }

        public static bool Button(string text)
        {
            // Always false in this stub, unlike Unity, where it returns true in the frame the
            // button is clicked.
            return false;
        }
    }
}
