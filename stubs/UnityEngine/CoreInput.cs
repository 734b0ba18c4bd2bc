// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: state fed by EngineHost (mouse, touches, keys), edges last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public partial class Input
    {
        internal static readonly List<Action> pending = new List<Action>();
        internal static Vector3 s_mousePosition, s_lastMousePosition;
        internal static Vector2 s_axisDelta;
        internal static Touch[] s_touches = new Touch[0];
        static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly List<KeyCode> releaseNext = new List<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// touchSupported and mousePresent are fixed at true here whatever the device, while Unity
        /// reports what the platform offers.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return true; } }
        public static bool compensateSensors { get; set; } = true;
        /// <summary>
        /// acceleration, inputString and mouseScrollDelta never change in this stub, while Unity
        /// reports the accelerometer, the characters typed this frame and the wheel delta.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static string inputString { get { return ""; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_touches[index];
        }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || IsMouseKey(key, buttonsHeld); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || IsMouseKey(key, buttonsDown); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key) || IsMouseKey(key, buttonsUp); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
        public static bool anyKey { get { return keysHeld.Count > 0 || buttonsHeld.Count > 0; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Count > 0; } }

        static bool IsMouseKey(KeyCode key, HashSet<int> set)
        {
            return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6 && set.Contains(key - KeyCode.Mouse0);
        }

        static KeyCode KeyFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return KeyCode.None;
            string n = name.ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            switch (n)
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "menu": return KeyCode.Menu;
            }
            KeyCode k;
            if (Enum.TryParse(name, true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        /// <summary>
        /// These axes carry no smoothing. Horizontal and Vertical jump straight between -1, 0 and 1
        /// from arrow and WASD keys, the scroll wheel always reads 0, and an unknown axis name
        /// gives 0. Unity's GetAxis eases toward the target by sensitivity and gravity and throws
        /// for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return s_axisDelta.x * 0.1f;
                case "Mouse Y": return s_axisDelta.y * 0.1f;
                case "Mouse ScrollWheel": return 0f;
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            }
            return 0f;
        }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        /// <summary>
        /// Unknown button names map to KeyCode.None and so read false here, while Unity throws an
        /// ArgumentException for a button not set up in the input manager.
        /// </summary>
        static KeyCode ButtonKey(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return KeyCode.Mouse0;
                case "Fire2": return KeyCode.Mouse1;
                case "Fire3": return KeyCode.Mouse2;
                case "Jump": return KeyCode.Space;
                case "Submit": return KeyCode.Return;
                case "Cancel": return KeyCode.Escape;
            }
            return KeyCode.None;
        }
        public static bool GetButton(string buttonName) { return GetKey(ButtonKey(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return GetKeyDown(ButtonKey(buttonName)); }
        public static bool GetButtonUp(string buttonName) { return GetKeyUp(ButtonKey(buttonName)); }

        /// <summary>
        /// Only the mouse delta is cleared here, while Unity's ResetInputAxes also returns every
        /// axis and button to zero for one frame.
        /// </summary>
        public static void ResetInputAxes() { s_axisDelta = Vector2.zero; }

        // ---- fed by EngineHost ----
        internal static void SetButton(int button, bool down)
        {
            if (down && buttonsHeld.Add(button)) buttonsDown.Add(button);
            else if (!down && buttonsHeld.Remove(button)) buttonsUp.Add(button);
        }

        internal static void KeyDownNow(KeyCode k)
        {
            if (keysHeld.Add(k)) keysDown.Add(k);
            releaseNext.Add(k);
        }

        // Start of a frame: keys pressed last frame go up, then the queued feed applies.
        internal static void ApplyPending()
        {
            foreach (KeyCode k in releaseNext.ToArray())
            {
                releaseNext.Remove(k);
                if (keysHeld.Remove(k)) keysUp.Add(k);
            }
            s_lastMousePosition = s_mousePosition;
            Action[] feed = pending.ToArray();
            pending.Clear();
            foreach (Action a in feed) a();
            Vector3 d = s_mousePosition - s_lastMousePosition;
            s_axisDelta = new Vector2(d.x, d.y);
            if (s_axisDelta.x == 0f && s_axisDelta.y == 0f && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Moved)
                s_axisDelta = s_touches[0].deltaPosition;
        }

        // End of a frame: Down/Up edges are over.
        internal static void ClearEdges()
        {
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
            keysUp.Clear();
        }

        internal static void ResetAll()
        {
            pending.Clear();
            releaseNext.Clear();
            buttonsHeld.Clear();
            keysHeld.Clear();
            ClearEdges();
            s_touches = new Touch[0];
            s_mousePosition = Vector3.zero;
            s_lastMousePosition = Vector3.zero;
            s_axisDelta = Vector2.zero;
        }
    }
}
