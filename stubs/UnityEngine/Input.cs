// Stand-in for the Unity engine's Input: the keys, mouse buttons, touches and gyroscope attitude that the host feeds
// in. A press is down in the next frame and up in the frame after; touches pressed together are fingers down
// together; a finger put on the screen stays down until lifted; a turn of the mouse wheel counts in the next frame.
// Axes and buttons are those of Unity's default input settings, read from the keys and the mouse.
using System;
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
        static readonly HashSet<KeyCode> holding = new HashSet<KeyCode>();
        static string queuedText = "";
        static string typedText = "";
        static Touch[] touchesNow = new Touch[0];
        static readonly List<Vector2> queuedTouches = new List<Vector2>();
        static Vector2[] touchesHeld = new Vector2[0];
        static Vector2? finger;
        static Vector2 fingerLast;
        static bool fingerDown;
        static bool fingerUp;
        static Vector3 lastMousePosition;
        static Vector2 mouseDelta;
        static float queuedWheel;
        static float wheel;
        static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();

        /// <summary>Unity's default buttons, each with the keys that press it.</summary>
        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
            { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
            { "Jump", new[] { KeyCode.Space } },
            { "Submit", new[] { KeyCode.Return, KeyCode.Space } },
            { "Cancel", new[] { KeyCode.Escape } }
        };

        /// <summary>Unity's default key axes: the negative keys, then the positive ones.</summary>
        static readonly Dictionary<string, KeyCode[][]> keyAxes = new Dictionary<string, KeyCode[][]>
        {
            { "Horizontal", new[] { new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D } } },
            { "Vertical", new[] { new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W } } }
        };

        public static Vector3 mousePosition { get; internal set; }

        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>The characters typed this frame.</summary>
        public static string inputString
        {
            get
            {
                var typed = typedText;
                foreach (var key in down)
                    if (key == KeyCode.Return)
                        typed += "\n";
                    else if (key == KeyCode.Backspace)
                        typed += "\b";
                    else if ((int)key >= 32 && (int)key < 127)
                        typed += (char)key;
                return typed;
            }
        }

        internal static void Press(KeyCode key, Vector2? touch)
        {
            queued.Add(key);
            if (touch != null)
            {
                queuedTouches.Add(touch.Value);
                mousePosition = touch.Value;
            }
        }

        /// <summary>A key (or mouse button) held down from the next frame until it is let go.</summary>
        internal static void Hold(KeyCode key, bool hold)
        {
            if (hold)
                holding.Add(key);
            else
                holding.Remove(key);
        }

        /// <summary>A turn of the mouse wheel in the next frame (positive away from the user).</summary>
        internal static void Scroll(float amount)
        {
            queuedWheel += amount;
        }

        /// <summary>Text typed on the keyboard, all in the next frame ("\n" for Return).</summary>
        internal static void Type(string text)
        {
            queuedText += text;
        }

        internal static void NewFrame()
        {
            var wasHeld = new HashSet<KeyCode>(held);
            down.Clear();
            up.Clear();
            held.Clear();
            held.UnionWith(queued);
            held.UnionWith(holding);
            down.UnionWith(queued);
            down.UnionWith(holding.Where(k => !wasHeld.Contains(k)));
            up.UnionWith(wasHeld.Where(k => !held.Contains(k)));
            queued.Clear();
            typedText = queuedText;
            queuedText = "";
            var phase = queuedTouches.Count > 0 ? TouchPhase.Began : TouchPhase.Ended;
            touchesNow = (queuedTouches.Count > 0 ? queuedTouches.ToArray() : touchesHeld)
                .Select((p, i) => new Touch { fingerId = i, position = p, phase = phase }).ToArray();
            touchesHeld = queuedTouches.ToArray();
            queuedTouches.Clear();
            if (finger != null)
                HoldFinger();
            mouseDelta = mousePosition - lastMousePosition;
            lastMousePosition = mousePosition;
            wheel = queuedWheel;
            queuedWheel = 0;
            // Key axes move toward their keys at 3 units a second, fall back to 0 as fast, and snap over 0.
            foreach (var axis in keyAxes.Keys)
            {
                var target = GetAxisRaw(axis);
                float value;
                smoothed.TryGetValue(axis, out value);
                if (target != 0 && Math.Sign(target) != Math.Sign(value))
                    value = 0;
                var step = 3f * Time.deltaTime;
                smoothed[axis] = target == 0
                    ? Math.Sign(value) * Mathf.Max(Mathf.Abs(value) - step, 0)
                    : Mathf.Clamp(value + Math.Sign(target) * step, -1, 1);
            }
        }

        /// <summary>A finger put on the screen and held there (it stays down, the left button with it, until lifted).</summary>
        internal static void FingerDown(Vector2 position)
        {
            finger = fingerLast = position;
            fingerDown = true;
            fingerUp = false;
            mousePosition = position;
        }

        internal static void FingerMove(Vector2 position)
        {
            if (finger == null)
                return;
            finger = position;
            mousePosition = position;
        }

        internal static void FingerUp()
        {
            fingerUp = finger != null;
        }

        /// <summary>The held finger's touch this frame: began, moved or stationary, then ended the frame it is lifted.</summary>
        static void HoldFinger()
        {
            var at = finger.Value;
            var phase = fingerDown ? TouchPhase.Began
                : fingerUp ? TouchPhase.Ended
                : at == fingerLast ? TouchPhase.Stationary : TouchPhase.Moved;
            touchesNow = new[] { new Touch { position = at, deltaPosition = at - fingerLast, phase = phase } };
            fingerLast = at;
            if (fingerUp)
                finger = null;
            else
            {
                if (fingerDown)
                    down.Add(KeyCode.Mouse0);
                up.Remove(KeyCode.Mouse0);
                held.Add(KeyCode.Mouse0);
            }
            fingerDown = fingerUp = false;
        }

        internal static void Reset()
        {
            finger = null;
            fingerDown = fingerUp = false;
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            holding.Clear();
            queuedText = typedText = "";
            touchesNow = new Touch[0];
            queuedTouches.Clear();
            touchesHeld = new Vector2[0];
            mousePosition = lastMousePosition = Vector3.zero;
            mouseDelta = Vector2.zero;
            queuedWheel = wheel = 0;
            smoothed.Clear();
            gyro.enabled = false;
            gyro.attitude = Quaternion.identity;
        }

        /// <summary>An axis of the input settings, smoothed as Unity smooths key axes.</summary>
        public static float GetAxis(string axisName)
        {
            float value;
            if (smoothed.TryGetValue(axisName, out value))
                return value;
            return GetAxisRaw(axisName);
        }

        /// <summary>An axis of the input settings, unsmoothed: -1, 0 or 1 for keys, mouse motion for the mouse.</summary>
        public static float GetAxisRaw(string axisName)
        {
            KeyCode[][] keys;
            if (keyAxes.TryGetValue(axisName, out keys))
                return (keys[1].Any(GetKey) ? 1f : 0f) - (keys[0].Any(GetKey) ? 1f : 0f);
            switch (axisName)
            {
                case "Mouse X":
                    return mouseDelta.x * 0.1f;
                case "Mouse Y":
                    return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel":
                    return wheel;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static bool GetButton(string buttonName)
        {
            return ButtonKeys(buttonName).Any(GetKey);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return ButtonKeys(buttonName).Any(GetKeyDown);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return ButtonKeys(buttonName).Any(GetKeyUp);
        }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            KeyCode[] keys;
            if (!buttons.TryGetValue(buttonName, out keys))
                throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            return keys;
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

    /// <summary>The phone's gyroscope: its attitude, which the host sets, is reported while it is enabled.</summary>
    public sealed class Gyroscope
    {
        Quaternion attitudeField = Quaternion.identity;

        public bool enabled { get; set; }

        /// <summary>The phone's rotation in space (right-handed, as the device reports it).</summary>
        public Quaternion attitude
        {
            get { return enabled ? attitudeField : Quaternion.identity; }
            internal set { attitudeField = value; }
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        /// <summary>How far the touch moved since the last frame.</summary>
        public Vector2 deltaPosition { get; set; }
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
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        BackQuote = 96,
        A = 97,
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
        LeftShift = 304,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
