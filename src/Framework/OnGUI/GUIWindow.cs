using System;
using UnityEngine;

namespace LanleVan.Framework.OnGUI
{
    /// <summary>
    /// A draggable IMGUI window with a collapse and a close button. Each pass it calls draw with whether the
    /// window is expanded and the rect below its title bar.
    /// </summary>
    public class GUIWindow : MonoBehaviour
    {
        public delegate void DrawWindow(bool expanded, Rect innerRect);

        private const float TitleBarHeight = 20f;
        private static int _nextWindowId = 1000;

        private int _windowId;
        private string _title;
        private Rect _rect;
        private DrawWindow _draw;
        private Action<bool> _onCollapsedChanged;
        private Action _onClose;

        public bool isCollapsed { get; set; }

        public void Init(string title, Rect rect, DrawWindow draw, Action<bool> onCollapsedChanged, Action onClose)
        {
            _windowId = _nextWindowId++;
            _title = title;
            _rect = rect;
            _draw = draw;
            _onCollapsedChanged = onCollapsedChanged;
            _onClose = onClose;
        }

        private void OnGUI()
        {
            if (_draw == null)
            {
                return;
            }
            Rect shown = isCollapsed ? new Rect(_rect.x, _rect.y, _rect.width, TitleBarHeight) : _rect;
            shown = GUI.Window(_windowId, shown, DrawContents, _title);
            _rect.x = shown.x;
            _rect.y = shown.y;
        }

        private void DrawContents(int id)
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.Button(isCollapsed ? "+" : "-", GUILayout.Width(TitleBarHeight)))
            {
                isCollapsed = !isCollapsed;
                if (_onCollapsedChanged != null)
                {
                    _onCollapsedChanged(isCollapsed);
                }
            }
            if (GUILayout.Button("x", GUILayout.Width(TitleBarHeight)) && _onClose != null)
            {
                _onClose();
            }
            GUILayout.EndHorizontal();

            _draw(!isCollapsed, new Rect(0f, TitleBarHeight, _rect.width, _rect.height - TitleBarHeight));
            GUI.DragWindow();
        }
    }
}
