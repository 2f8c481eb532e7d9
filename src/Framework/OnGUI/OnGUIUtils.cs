using UnityEngine;

namespace LanleVan.Framework.OnGUI
{
    /// <summary>
    /// Drawing primitives for OnGUI, in GUI coordinates.
    /// </summary>
    public static class OnGUIUtils
    {
        private static Texture2D _white;

        private static Texture2D White
        {
            get
            {
                if (_white == null)
                {
                    _white = new Texture2D(1, 1);
                    _white.SetPixel(0, 0, Color.white);
                    _white.Apply();
                }
                return _white;
            }
        }

        /// <summary>
        /// A one pixel line from one point to another, drawn as a pixel per step along it.
        /// </summary>
        public static void DrawLine(Vector2 from, Vector2 to, Color color)
        {
            Color previous = GUI.color;
            GUI.color = color;
            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to)));
            for (int i = 0; i <= steps; i++)
            {
                Vector2 point = Vector2.Lerp(from, to, i / (float)steps);
                GUI.DrawTexture(new Rect(point.x, point.y, 1f, 1f), White);
            }
            GUI.color = previous;
        }

        /// <summary>
        /// A filled box with a one pixel border and its text centred on it.
        /// </summary>
        public static void DrawBox(Rect rect, string text, Color fill, Color border)
        {
            Color previous = GUI.color;
            GUI.color = border;
            GUI.DrawTexture(rect, White);
            GUI.color = fill;
            GUI.DrawTexture(new Rect(rect.x + 1f, rect.y + 1f, rect.width - 2f, rect.height - 2f), White);
            GUI.color = previous;
            if (!string.IsNullOrEmpty(text))
            {
                GUI.Label(rect, text, new GUIStyle { alignment = TextAnchor.MiddleCenter });
            }
        }
    }
}
