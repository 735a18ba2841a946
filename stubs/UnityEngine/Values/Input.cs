// Stand-in for UnityEngine's Input (no engine here, no real screen): touches and keys are fed by the host or a test; the mouse follows the first touch, as Unity simulates it on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        private static Touch[] currentTouches = new Touch[0];
        private static readonly HashSet<KeyCode> keysDownThisFrame = new HashSet<KeyCode>();
        private static Vector3 lastPointerPosition = Vector3.zero;
        private static readonly DeviceOrientation orientation = DeviceOrientation.Portrait;

        // Stand-in only: what touchCount, touches and GetTouch report from now on.
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = (Touch[])touches.Clone();
            if (currentTouches.Length > 0)
            {
                lastPointerPosition = currentTouches[0].position;
            }
        }

        // Stand-in only: GetKeyDown(key) and GetKey(key) are true until the end of the next frame.
        public static void PressKey(KeyCode key)
        {
            keysDownThisFrame.Add(key);
        }

        // Stand-in only: called by the engine loop after each frame.
        internal static void EndFrame()
        {
            keysDownThisFrame.Clear();
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static DeviceOrientation deviceOrientation
        {
            get { return orientation; }
        }

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDownThisFrame.Contains(key);
        }

        // Unity's key names: "o", "escape", "f1", ...
        public static bool GetKeyDown(string name)
        {
            foreach (KeyCode key in keysDownThisFrame)
            {
                if (key.ToString().ToLowerInvariant() == name)
                {
                    return true;
                }
            }
            return false;
        }

        // A key press here lasts one frame, so the key is held exactly while it is down.
        public static bool GetKey(KeyCode key)
        {
            return keysDownThisFrame.Contains(key);
        }

        public static Vector3 mousePosition
        {
            get { return lastPointerPosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && currentTouches.Length > 0 && currentTouches[0].phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && currentTouches.Length > 0 && IsLifted(currentTouches[0].phase);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && currentTouches.Length > 0 && !IsLifted(currentTouches[0].phase);
        }

        private static bool IsLifted(TouchPhase phase)
        {
            return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
        }
    }
}
