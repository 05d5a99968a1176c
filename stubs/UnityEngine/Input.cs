// Stand-in for the Unity engine's Input: keys and the mouse, set by the host (or a test) for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only three of Unity's key codes exist in this stub, with the same numbers Unity gives them.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27, Space = 32,
        JoystickButton0 = 330
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressNext = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        /// <summary>
        /// Only button 0 is reported in this stub; Unity reports buttons 1 and 2 as well.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>Holds a key down for the next frame.</summary>
        public static void PressKey(KeyCode k)
        {
            held.Add(k);
            down.Add(k);
            pressNext.Add(k);
        }

        /// <summary>Moves the mouse and sets its button for the next frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            mouseDown = pressed && !mouseHeld;
            mouseUp = !pressed && mouseHeld;
            mouseHeld = pressed;
        }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode k in pressNext)
            {
                held.Remove(k);
                up.Add(k);
            }
            pressNext.Clear();
            down.Clear();
            mouseDown = false;
            mouseUp = false;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pressNext.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
        }
    }
}
