// Stand-in for Unity's Input: the console player presses keys and mouse buttons; a press lasts one frame, and so does
// a fed touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static HashSet<KeyCode> _up = new HashSet<KeyCode>();
        // Changes asked for between frames; they take effect when the next frame starts.
        static readonly List<KeyValuePair<KeyCode, bool>> _pending = new List<KeyValuePair<KeyCode, bool>>();
        static readonly Dictionary<KeyCode, int> _releaseAfter = new Dictionary<KeyCode, int>();
        static List<Touch> _touches = new List<Touch>();
        static List<Touch> _fedTouches = new List<Touch>();
        static string _queuedText = "";

        static Input()
        {
            Engine.FrameStarted += NextFrame;
            inputString = "";
        }

        // A press as the console makes it: down in the next frame, held in the one after, up in the third.
        internal static void Press(KeyCode key)
        {
            Hold(key);
            _releaseAfter[key] = 3;
            if (key >= KeyCode.Space && key < KeyCode.Delete) _queuedText += (char)key;
        }

        internal static void Hold(KeyCode key) { _pending.Add(new KeyValuePair<KeyCode, bool>(key, true)); }

        internal static void Release(KeyCode key) { _pending.Add(new KeyValuePair<KeyCode, bool>(key, false)); }

        internal static void Feed(Touch touch) { _fedTouches.Add(touch); }

        static void NextFrame()
        {
            _down = new HashSet<KeyCode>();
            _up = new HashSet<KeyCode>();
            foreach (KeyCode key in _releaseAfter.Keys.ToArray())
            {
                if (--_releaseAfter[key] > 0) continue;
                _releaseAfter.Remove(key);
                if (_held.Remove(key)) _up.Add(key);
            }
            foreach (KeyValuePair<KeyCode, bool> change in _pending)
            {
                if (change.Value && _held.Add(change.Key)) _down.Add(change.Key);
                if (!change.Value && _held.Remove(change.Key)) _up.Add(change.Key);
            }
            _pending.Clear();
            _touches = _fedTouches;
            _fedTouches = new List<Touch>();
            inputString = _queuedText;
            _queuedText = "";
        }

        public static string inputString { get; private set; }
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool mousePresent { get { return true; } }
        public static bool touchSupported { get { return false; } }
        public static int touchCount { get { return _touches.Count; } }
        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool anyKeyDown { get { return _down.Count > 0; } }
        public static bool anyKey { get { return _held.Count > 0; } }

        public static bool GetMouseButtonDown(int button) { return _down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return _held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return _up.Contains(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Submit" && _down.Contains(KeyCode.Return) || buttonName == "Cancel" && _down.Contains(KeyCode.Escape); }
        public static bool GetButton(string buttonName) { return buttonName == "Submit" && _held.Contains(KeyCode.Return) || buttonName == "Cancel" && _held.Contains(KeyCode.Escape); }
        public static bool GetButtonUp(string buttonName) { return buttonName == "Submit" && _up.Contains(KeyCode.Return) || buttonName == "Cancel" && _up.Contains(KeyCode.Escape); }

        internal static void Reset()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _pending.Clear();
            _releaseAfter.Clear();
            _touches.Clear();
            _fedTouches.Clear();
            _queuedText = "";
            mousePosition = Vector3.zero;
        }
    }
}
