using UnityEngine;

namespace Belmera.Utils
{
    public static class GUIExtend
    {
        /// <summary>
        /// Draws the text in the outline style one pixel around the rect, then in the main style
        /// on top.
        /// </summary>
        public static void LabelOutlined(Rect rect, string text, GUIStyle style, GUIStyle outlineStyle)
        {
            for (var x = -1; x <= 1; x++)
            {
                for (var y = -1; y <= 1; y++)
                {
                    if (x != 0 || y != 0)
                    {
                        GUI.Label(new Rect(rect.x + x, rect.y + y, rect.width, rect.height), text, outlineStyle);
                    }
                }
            }

            GUI.Label(rect, text, style);
        }
    }
}
