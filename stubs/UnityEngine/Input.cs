// Stand-in for Unity's Input (UnityEngine): mouse and keys fed by EngineHost.SetMouse and PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Queue<(Vector3 position, bool held)> s_MouseQueue = new Queue<(Vector3, bool)>();
        internal static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static Vector3 s_MousePosition;
        static bool s_Held, s_Down, s_Up;

        public static Vector3 mousePosition => s_MousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static Vector3 acceleration => Vector3.zero;
        public static bool multiTouchEnabled { get; set; } = true;

        /// At a frame's start: takes the next queued mouse state and the keys pressed since the last frame.
        internal static void NextFrame()
        {
            bool was = s_Held;
            if (s_MouseQueue.Count > 0) (s_MousePosition, s_Held) = s_MouseQueue.Dequeue();
            s_Down = !was && s_Held;
            s_Up = was && !s_Held;
            s_KeysDown = s_PendingKeys;
            s_PendingKeys = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            s_MouseQueue.Clear();
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
            s_MousePosition = Vector3.zero;
            s_Held = s_Down = s_Up = false;
        }
    }
}
