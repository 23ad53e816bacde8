// Unity stand-in: UnityEngine.Input (no mouse or touch device here; a test can press a key for one frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        // The stand-in's: the key is down during the next frame.
        public static void PressKey(KeyCode key)
        {
            lock (s_Pressed)
                s_Pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            lock (s_Pressed)
            {
                s_Down.UnionWith(s_Pressed);
                s_Pressed.Clear();
            }
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void Reset()
        {
            lock (s_Pressed)
                s_Pressed.Clear();
            s_Down.Clear();
        }
    }
}
