// Stand-in for the Unity engine's input (headless): touches, mouse, keys and accelerometer, set by the Player's commands.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool pressing, pressed, released;
        static Vector2 pointer, lastPointer;
        static TouchPhase phase;

        public static bool touchSupported { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static string inputString { get; set; } = string.Empty;
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool anyKey { get { return held.Count > 0 || pressing; } }
        public static bool anyKeyDown { get { return down.Count > 0 || pressed; } }
        public static Vector3 mousePosition { get { return new Vector3(pointer.x, pointer.y, 0); } }

        // ---- what the Player's commands set ----
        public static void Press(Vector2 at) { pointer = lastPointer = at; pressing = pressed = true; phase = TouchPhase.Began; }
        public static void Move(Vector2 at) { lastPointer = pointer; pointer = at; if (pressing && phase != TouchPhase.Began) phase = TouchPhase.Moved; }
        public static void Release() { if (!pressing) return; pressing = false; released = true; phase = TouchPhase.Ended; }
        public static void KeyDown(KeyCode k) { held.Add(k); down.Add(k); }
        public static void KeyUp(KeyCode k) { if (held.Remove(k)) up.Add(k); }

        internal static void EndFrame()
        {
            pressed = released = false;
            if (pressing) phase = pointer == lastPointer ? TouchPhase.Stationary : TouchPhase.Moved;
            lastPointer = pointer;
            down.Clear();
            up.Clear();
            mouseScrollDelta = Vector2.zero;
            inputString = string.Empty;
        }

        public static int touchCount { get { return pressing || released ? 1 : 0; } }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
        public static Touch GetTouch(int index)
        {
            return new Touch { fingerId = 0, position = pointer, deltaPosition = pointer - lastPointer, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
        }

        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false. Unity reports each
        /// mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pressing; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// The name is matched case-insensitively against KeyCode member names, so a name that is
        /// not a member, such as "left shift", gives false here. Unity accepts its own key names
        /// like that one and throws an ArgumentException for a name it does not know.
        /// </summary>
        public static bool GetKey(string name) { return System.Enum.TryParse(name, true, out KeyCode k) && GetKey(k); }
        public static bool GetKeyDown(string name) { return System.Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
        /// <summary>
        /// This is always false, because virtual buttons are not read here. Unity reads the named
        /// button from the Input Manager and throws an ArgumentException for a name that is not set
        /// up.
        /// </summary>
        public static bool GetButtonDown(string name) { return false; }
        /// <summary>The default axes: the arrow keys (or A/D, W/S) held give -1, 0 or 1 (no smoothing); the scroll wheel.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Held(KeyCode.RightArrow, KeyCode.D) - Held(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Held(KeyCode.UpArrow, KeyCode.W) - Held(KeyCode.DownArrow, KeyCode.S);
                case "Mouse ScrollWheel": return mouseScrollDelta.y;
                // An unknown axis name gives 0 here. Unity throws an ArgumentException for an axis
                // that is not set up.
                default: return 0f;
            }
        }
        static float Held(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }
}
