// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: one touch and key presses fed by the host (BeginTouch, EndTouch, PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static bool _touching;
        private static bool _endQueued;
        private static Touch _touch;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return _touching ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            // Every index returns the one stored touch, even when touchCount is 0. Unity throws an
            // ArgumentException for an index out of range.
            return _touch;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        public static void BeginTouch(Vector3 position)
        {
            _touching = true;
            _endQueued = false;
            _touch = new Touch { position = position, phase = TouchPhase.Began };
            mousePosition = position;
        }

        public static void EndTouch()
        {
            if (!_touching)
            {
                return;
            }
            if (_touch.phase == TouchPhase.Began)
            {
                _endQueued = true;
            }
            else
            {
                _touch.phase = TouchPhase.Ended;
            }
        }

        public static void PressKey(KeyCode key)
        {
            _keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            _keysDown.Clear();
            if (!_touching)
            {
                return;
            }
            if (_touch.phase == TouchPhase.Ended)
            {
                _touching = false;
            }
            else if (_endQueued)
            {
                _endQueued = false;
                _touch.phase = TouchPhase.Ended;
            }
            else
            {
                _touch.phase = TouchPhase.Stationary;
            }
        }
    }
}
