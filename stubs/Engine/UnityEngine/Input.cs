// Stand-in for the engine's Input: keys the start presses for the next frame, and a pointer position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static int s_Frame = -1;
        public static Vector3 mousePosition { get; set; }

        /// <summary>Presses a key; GetKeyDown reports it during the next frame only.</summary>
        public static void PressKey(KeyCode key) { if (s_Frame != Time.frameCount + 1) s_Down.Clear(); s_Down.Add(key); s_Frame = Time.frameCount + 1; }
        public static bool GetKeyDown(KeyCode key) { return s_Frame == Time.frameCount && s_Down.Contains(key); }
        internal static void Clear() { s_Down.Clear(); s_Frame = -1; }
    }
}
