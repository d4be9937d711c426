// Stand-in for the engine's Input: keys the start presses for the next frame, and a pointer position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static int s_Frame = -1;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }

        /// <summary>Presses a key; GetKeyDown reports it during the next frame only.</summary>
        public static void PressKey(KeyCode key) { if (s_Frame != Time.frameCount + 1) s_Down.Clear(); s_Down.Add(key); s_Frame = Time.frameCount + 1; }
        public static bool GetKeyDown(KeyCode key) { return s_Frame == Time.frameCount && s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
        internal static void Clear() { s_Down.Clear(); s_Frame = -1; }
    }
}
