/*
 * Measures frame rate and can draw it in a box pinned to a screen corner. A single counter lives
 * on a persistent "_fpsCounter" object created by Activate. Deactivate either hides the label
 * while counting continues or destroys the object. Each Update adds a per-frame sample and
 * publishes the running mean through GetFPS. Every updateInterval seconds it rebuilds the label
 * text and rectangle and resets the window. OnGUI draws the box only while visible, and it also
 * creates the style that Update needs before it can size the label.
 */
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    public class FPSCounter : MonoBehaviour
    {
        /// <summary>
        /// Static, so GetFPS keeps returning the last computed mean even after the counter is
        /// destroyed.
        /// </summary>
        static private float _fps = 0;
        static private FPSCounter _instance;

        public enum Anchor
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        public Anchor anchor;

        /// <summary>
        /// Length in seconds of each averaging window; the label text and position refresh once per
        /// window.
        /// </summary>
        public float updateInterval = 1f;

        // This is for the offset of the FPS counter in relation to our anchor
        public Vector2 pixelOffset = new Vector2(10, 10);

        // Private fields
        private float _accum;
        private int _frames;
        private float _timeleft;

        private GUIStyle _labelStyle;
        private string _text;
        private Rect _labelRect;

        private bool _showVisibly = true;

        static public float GetFPS
        {
            get { return _fps; }
        }

        static public FPSCounter Activate()
        {
            return Activate(true);
        }

        static public FPSCounter Activate(bool showVisibly)
        {
            // Unity's bool conversion treats a destroyed component as false, so a destroyed
            // counter is rebuilt here.
            if (!_instance)
            {
                GameObject go = new GameObject("_fpsCounter");
                DontDestroyOnLoad(go);

                _instance = go.AddComponent<FPSCounter>();
            }

            _instance._showVisibly = showVisibly;
            return _instance;
        }

        static public void Toggle()
        {
            // An active, visible counter gets hidden. In every other case, including one not yet
            // created, Activate creates it or makes it visible.
            if (IsActive && _instance._showVisibly)
            {
                Deactivate();
            }
            else
            {
                Activate();
            }
        }

        static public void Deactivate()
        {
            Deactivate(false);
        }

        static public void Deactivate(bool destroy)
        {
            if (!IsActive)
                return;

            if (destroy)
            {
                Destroy(_instance.gameObject);
                _instance = null;
            }
            else
            {
                // Hiding reuses Activate(false), which keeps the component alive so GetFPS
                // continues to update.
                Activate(false);
            }
        }

        static public bool IsActive
        {
            get { return _instance; }
        }

        static public bool IsVisible
        {
            get { return _instance ? _instance._showVisibly : false; }
        }

        void Start()
        {
            _timeleft = updateInterval;
        }

        void Update()
        {
            _timeleft -= Time.deltaTime;
            _accum += TimeManipulator.DivideByDeltaTime(Time.timeScale, 0);

            _frames++;
            // This is a running mean over the frames of the current window, so right after a reset
            // it reflects only a few frames.
            _fps = _accum / _frames;

            if (_timeleft <= 0.0)
            {
                // The style is only created in OnGUI, so until the label has been drawn once, the
                // text and rectangle stay unset.
                if (_labelStyle != null)
                {
                    //compute fps
                    _text = "FPS: " + (_accum / _frames).ToString("f2");

                    //update gui rect
                    Vector2 size = _labelStyle.CalcSize(new GUIContent(_text));
                    // Adds 10 pixels of horizontal room on top of the measured text width.
                    size.x += 10;
                    switch (anchor)
                    {
                        case         Anchor.TopLeft: _labelRect = new Rect(pixelOffset.x, 
                                                                                        pixelOffset.y, size.x, size.y);
                                                     break;
                    // Right-hand anchors subtract the offset and the width from the screen edge;
                    // with a 1920-pixel screen, offset 10 and width 80, x is 1830.
                    case     Anchor.TopRight: _labelRect = new Rect(Screen.width - pixelOffset.x - size.x, 
                                                                                        pixelOffset.y, size.x, size.y);
                                                     break;
                        // GUI coordinates grow downward, so bottom anchors measure up from
                        // Screen.height by the height plus the offset.
                        case     Anchor.BottomLeft: _labelRect = new Rect(pixelOffset.x, 
                                                                                        Screen.height - size.y - pixelOffset.y, size.x, size.y); 
                                                     break;
                        case     Anchor.BottomRight: _labelRect = new Rect(Screen.width - pixelOffset.x - size.x, 
                                                                                        Screen.height - size.y - pixelOffset.y, size.x, size.y); 
                                                     break;
                    } 
                }

                _timeleft = updateInterval;
                _accum = 0.0f;
                _frames = 0;
            }
        }

        void OnGUI()
        {
            if (_showVisibly)
            {
                // GUI.skin can only be read inside OnGUI, which is why the style is built here
                // rather than in Start.
                if (_labelStyle == null)
                {
                    _labelStyle = new GUIStyle(GUI.skin.box);
                    _labelStyle.normal.textColor = Color.white;
                    _labelStyle.alignment = TextAnchor.UpperRight;
                }

                

                GUI.Box(_labelRect,  _text , _labelStyle);
            }
        }
    }
}
