// Stand-in for Unity's Input (UnityEngine): keys and mouse as set by the start example or tests, headless.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only six key codes are defined in this stub; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Delete = 127,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    // SetKey and SetMouse take effect at the next frame, which reports Down and Up against the frame before.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Always 0 in this stub; Unity reports the touches on the device.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_Held.Add(key);
            }
            else
            {
                s_Held.Remove(key);
            }
        }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            SetKey(KeyCode.Mouse0, pressed);
        }

        internal static void NextFrame()
        {
            s_Before = s_Now;
            s_Now = new HashSet<KeyCode>(s_Held);
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Now.Clear();
            s_Before.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
