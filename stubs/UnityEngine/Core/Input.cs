// Stand-in for the Unity engine: UnityEngine.Input (keys and touches the host injected for the current frame;
// the first touch also drives the mouse, as the engine simulates it).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        internal static readonly Queue<Touch[]> s_TouchQueue = new Queue<Touch[]>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_MousePosition;

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool touchPressureSupported => false;

        public static bool touchSupported => true;

        public static bool GetKey(KeyCode key) => s_Down.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        public static int touchCount => s_Touches.Length;

        public static Touch[] touches => (Touch[])s_Touches.Clone();

        public static Touch GetTouch(int index) => s_Touches[index];

        public static Vector3 mousePosition => s_MousePosition;

        public static bool GetMouseButton(int button) => button == 0 && s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Began;

        public static bool GetMouseButtonUp(int button) => button == 0 && s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Ended;

        // Frame start: a pressed key is down for one frame and up the next; one queued set of touches a frame.
        internal static void NextFrame()
        {
            s_Up = s_Down;
            s_Down = new HashSet<KeyCode>(s_Pending);
            s_Pending.Clear();
            s_Touches = s_TouchQueue.Count > 0 ? s_TouchQueue.Dequeue() : new Touch[0];
            if (s_Touches.Length > 0)
                s_MousePosition = s_Touches[0].position;
        }

        internal static void Clear()
        {
            s_Pending.Clear();
            s_TouchQueue.Clear();
            s_Down = new HashSet<KeyCode>();
            s_Up = new HashSet<KeyCode>();
            s_Touches = new Touch[0];
            s_MousePosition = Vector3.zero;
        }
    }
}
