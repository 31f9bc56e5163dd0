// Stand-in for the Unity engine: Input, whose axes, buttons, keys and mouse the host sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, bool> s_Buttons = new Dictionary<string, bool>();
        internal static readonly Dictionary<KeyCode, bool> s_Keys = new Dictionary<KeyCode, bool>();
        static readonly HashSet<string> s_PrevButtons = new HashSet<string>();
        static readonly HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
        internal static string[] s_JoystickNames = new string[0];

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown
        {
            get { return s_Keys.Any(k => k.Value && !s_PrevKeys.Contains(k.Key)) || s_Buttons.Any(b => b.Value && !s_PrevButtons.Contains(b.Key)); }
        }

        /// <summary>
        /// Returns the raw value the host set, with no smoothing, and 0 for an unknown axis. Unity
        /// smooths keyboard axes and throws for an axis not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// An unknown button reads as not pressed here, while Unity throws for a button not set up
        /// in the input manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_Buttons.TryGetValue(buttonName, out bool b) && b; }
        public static bool GetKey(KeyCode key) { return s_Keys.TryGetValue(key, out bool b) && b; }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !s_PrevKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && s_PrevKeys.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static string[] GetJoystickNames() { return (string[])s_JoystickNames.Clone(); }

        internal static void EndFrame()
        {
            s_PrevButtons.Clear(); s_PrevButtons.UnionWith(s_Buttons.Where(b => b.Value).Select(b => b.Key));
            s_PrevKeys.Clear(); s_PrevKeys.UnionWith(s_Keys.Where(k => k.Value).Select(k => k.Key));
        }

        internal static void ResetInput()
        {
            s_Axes.Clear(); s_Buttons.Clear(); s_Keys.Clear(); s_PrevButtons.Clear(); s_PrevKeys.Clear();
            mousePosition = Vector3.zero;
            s_JoystickNames = new string[0];
        }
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
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }
}
