// Stand-in for the Unity engine's Input: the keys, axes and mouse button 0 (the one finger) that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        private static bool _pointerHeld;
        private static bool _pointerDown;
        private static bool _pointerUp;
        private static Vector2 _pointerPosition;

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetMouseButton(int button) { return button == 0 && _pointerHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _pointerUp; }

        public static Vector3 mousePosition { get { return _pointerPosition; } }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && _held.Add(key)) _down.Add(key);
            else if (!down) _held.Remove(key);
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
            }
            else if (_pointerHeld)
            {
                if (!down)
                {
                    _pointerHeld = false;
                    _pointerUp = true;
                }
            }
            _pointerPosition = screenPosition;
        }

        // End of a frame: what went down or up is read during one frame only.
        internal static void NextFrame()
        {
            _down.Clear();
            _pointerDown = false;
            _pointerUp = false;
        }

        internal static void Reset()
        {
            _held.Clear();
            _down.Clear();
            _axes.Clear();
            _pointerHeld = false;
            _pointerDown = false;
            _pointerUp = false;
            _pointerPosition = Vector2.zero;
        }
    }
}
