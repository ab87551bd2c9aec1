// Stand-in for the Unity engine's Input: the keys, mouse buttons and touches that the host feeds in. A press is
// down in the next frame and up in the frame after.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<KeyCode> queued = new List<KeyCode>();
        static Touch[] touchesNow = new Touch[0];
        static Vector2? queuedTouch;
        static Vector2? touchHeld;

        public static Vector3 mousePosition { get; internal set; }

        internal static void Press(KeyCode key, Vector2? touch)
        {
            queued.Add(key);
            if (touch != null)
            {
                queuedTouch = touch;
                mousePosition = touch.Value;
            }
        }

        internal static void NewFrame()
        {
            down.Clear();
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            down.UnionWith(queued);
            held.UnionWith(queued);
            queued.Clear();
            touchesNow = new Touch[0];
            if (touchHeld != null)
                touchesNow = new[] { new Touch { position = touchHeld.Value, phase = TouchPhase.Ended } };
            touchHeld = queuedTouch;
            if (queuedTouch != null)
                touchesNow = new[] { new Touch { position = queuedTouch.Value, phase = TouchPhase.Began } };
            queuedTouch = null;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            touchesNow = new Touch[0];
            queuedTouch = touchHeld = null;
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static int touchCount
        {
            get { return touchesNow.Length; }
        }

        public static Touch[] touches
        {
            get { return touchesNow.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return touchesNow[index];
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Alpha1 = 49,
        BackQuote = 96,
        D = 100,
        I = 105,
        N = 110,
        S = 115,
        W = 119,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftControl = 306,
        RightAlt = 307,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
