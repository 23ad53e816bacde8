// Unity stand-in: UnityEngine.Input (no mouse or touch device here; a test can press a key for one frame or tap).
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
        static bool s_TapPending, s_MouseDown, s_MouseUp;
        static Vector3 s_MousePosition;

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_MouseUp;
        }

        // The stand-in's: a tap at position: the left button is down during the next frame and up during the one after.
        public static void Tap(Vector3 position)
        {
            lock (s_Pressed)
            {
                s_MousePosition = position;
                s_TapPending = true;
            }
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
                s_MouseUp = s_MouseDown;
                s_MouseDown = s_TapPending;
                s_TapPending = false;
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
            s_TapPending = s_MouseDown = s_MouseUp = false;
        }
    }
}
