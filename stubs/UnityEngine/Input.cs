// Stand-in for the Unity engine's Input: the keys, axes and one touch (also mouse button 0) that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        private static bool _pointerHeld;
        private static bool _pointerDown;
        private static bool _pointerUp;
        private static bool _touchActive;
        private static Vector2 _pointerPosition;
        private static Vector2 _pointerDelta;
        private static TouchPhase _touchPhase;

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool anyKey { get { return _held.Count > 0 || _pointerHeld; } }

        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static bool GetMouseButton(int button) { return button == 0 && _pointerHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _pointerUp; }

        public static Vector3 mousePosition { get { return _pointerPosition; } }

        public static int touchCount { get { return _touchActive ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.position = _pointerPosition;
            touch.deltaPosition = _pointerDelta;
            touch.phase = _touchPhase;
            return touch;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && _held.Add(key)) _down.Add(key);
            else if (!down && _held.Remove(key)) _up.Add(key);
        }

        internal static void SetAxis(string axis, float value)
        {
            _axes[axis] = value;
        }

        // Press, move while down, or release the one finger / mouse button 0.
        internal static void SetPointer(bool down, Vector2 screenPosition)
        {
            if (down && !_pointerHeld)
            {
                _pointerHeld = true;
                _pointerDown = true;
                _touchActive = true;
                _touchPhase = TouchPhase.Began;
                _pointerDelta = Vector2.zero;
            }
            else if (_pointerHeld)
            {
                _pointerDelta += screenPosition - _pointerPosition;
                if (!down)
                {
                    _pointerHeld = false;
                    _pointerUp = true;
                    _touchPhase = TouchPhase.Ended;
                }
                else if (_touchPhase != TouchPhase.Began && _pointerDelta != Vector2.zero)
                {
                    _touchPhase = TouchPhase.Moved;
                }
            }
            _pointerPosition = screenPosition;
        }

        // End of a frame: what went down or up is read during one frame only; an ended touch is gone.
        internal static void NextFrame()
        {
            _down.Clear();
            _up.Clear();
            _pointerDown = false;
            _pointerUp = false;
            _pointerDelta = Vector2.zero;
            if (_touchPhase == TouchPhase.Ended) _touchActive = false;
            else if (_touchActive) _touchPhase = TouchPhase.Stationary;
        }

        internal static void Reset()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _axes.Clear();
            _pointerHeld = false;
            _pointerDown = false;
            _pointerUp = false;
            _touchActive = false;
            _pointerPosition = Vector2.zero;
            _pointerDelta = Vector2.zero;
            _touchPhase = TouchPhase.Began;
        }
    }
}
