// Stand-in for UnityEngine.Input and KeyCode: a phone with no keyboard or mouse; its touches are the fingers the host
// puts on the screen (Engine.SetTouchCount).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        E = 101,
        Q = 113,
        End = 279,
        F12 = 293,
        ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, LeftAlt = 308
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool mousePresent { get { return false; } }
        public static bool touchSupported { get { return true; } }
        public static int touchCount { get; internal set; }
        public static bool anyKey { get { return false; } }
        public static string inputString { get { return ""; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        /// <summary>
        /// Any button or axis name gives false or 0 here; Unity throws an ArgumentException for
        /// names not set up.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }
}
