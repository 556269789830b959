// Stand-in for UnityEngine.Input (fed by Engine.Tap/SetTouchCount/PressKey), KeyCode and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        static readonly Queue<(int fingers, Vector3 position)> queued = new Queue<(int, Vector3)>();
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly List<KeyCode> keys = new List<KeyCode>();
        static int heldFingers;
        static int fingers;
        static int previousFingers;
        static Vector3 position;

        internal static void Clear()
        {
            queued.Clear();
            queuedKeys.Clear();
            keys.Clear();
            heldFingers = fingers = previousFingers = 0;
            position = Vector3.zero;
        }

        internal static void QueueTap(Vector3 screenPosition)
        {
            queued.Enqueue((Mathf.Max(1, heldFingers), screenPosition));
            queued.Enqueue((heldFingers, screenPosition));
        }

        internal static void SetHeld(int n) => heldFingers = Mathf.Max(0, n);

        internal static void QueueKey(KeyCode key) => queuedKeys.Add(key);

        internal static void BeginFrame()
        {
            previousFingers = fingers;
            if (queued.Count > 0)
            {
                var next = queued.Dequeue();
                fingers = next.fingers;
                position = next.position;
            }
            else fingers = heldFingers;
            keys.Clear();
            keys.AddRange(queuedKeys);
            queuedKeys.Clear();
        }

        public static Vector3 mousePosition => position;
        public static int touchCount => fingers;

        public static bool GetMouseButton(int button) => button == 0 && fingers > 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && fingers > 0 && previousFingers == 0;
        public static bool GetMouseButtonUp(int button) => button == 0 && fingers == 0 && previousFingers > 0;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// GetKeyDown and GetKeyUp are true for every key queued this frame, just like GetKey;
        /// Unity tells press, hold and release apart.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed here; Unity reports the device's actual display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }
}
