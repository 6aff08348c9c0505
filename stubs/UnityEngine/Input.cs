// Stand-in for Unity's Input: answers the keys and the pointer (touch 0 and mouse button 0) a test
// queued with PlayerLoop.PressKey and PlayerLoop.Pointer, for one frame; none by default. The mouse
// stays where the pointer was last.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Touch? queuedTouch, touch;
        static Vector3 mouse;

        internal static void Press(KeyCode key) { queued.Add(key); }

        internal static void Point(TouchPhase phase, Vector2 position) { queuedTouch = new Touch { phase = phase, position = position }; }

        internal static void NewFrame()
        {
            down = queued;
            queued = new HashSet<KeyCode>();
            touch = queuedTouch;
            queuedTouch = null;
            if (touch.HasValue) mouse = touch.Value.position;
        }

        internal static void Reset()
        {
            queued.Clear();
            down.Clear();
            queuedTouch = touch = null;
            mouse = Vector3.zero;
        }

        static bool Mouse(int button, params TouchPhase[] phases) { return button == 0 && touch.HasValue && Array.IndexOf(phases, touch.Value.phase) >= 0; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// This is true only on a frame for which a test queued Began, Moved or Stationary. Unlike
        /// Unity, a held button is not reported on later frames unless it is queued again.
        /// </summary>
        public static bool GetMouseButton(int button) { return Mouse(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
        public static bool GetMouseButtonDown(int button) { return Mouse(button, TouchPhase.Began); }
        public static bool GetMouseButtonUp(int button) { return Mouse(button, TouchPhase.Ended); }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touch.HasValue) throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
            return touch.Value;
        }
    }
}
