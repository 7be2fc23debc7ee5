/*
 * Detects swipes from the mouse position, sampled once per frame while recognition is on and
 * button 0 is held. Update keeps a start point and start time. When the finger gets at least
 * _minDistance pixels from that point before _maxTime has passed, Update sorts the move by its
 * larger axis, raises OnSwipeGestureComplete and restarts from the current point, so one long
 * stroke can report several swipes. Releasing the button, or starting recognition again after a
 * stop, drops the start point. The world position comes from TouchManager.ScreenToWorld, so it
 * needs Camera.main.
 */
using UnityEngine;

/// <summary>
/// While recognizing and the finger is down, a move of at least _minDistance pixels within
/// _maxTime seconds reports one swipe.
/// </summary>
public class SwipeGesture : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// absoluteAngle is the move's angle in degrees from screen right, counterclockwise positive,
    /// from -180 to 180; angleRelativeToDirection is its signed offset from the chosen direction's
    /// axis.
    /// </summary>
    public delegate void SwipeGestureComplete(Direction simpleDirection, Vector2 endScreenPosition, Vector3 endWorldPosition, float absoluteAngle, float angleRelativeToDirection);

    public event SwipeGestureComplete OnSwipeGestureComplete;

    [SerializeField] private float _minDistance = 50f;
    [SerializeField] private float _maxTime = 0.5f;

    private bool _recognizing;
    private bool _tracking;
    private Vector2 _startPosition;
    private float _startTime;

    private static SwipeGesture _instance;
    public static SwipeGesture Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SwipeGesture)) as SwipeGesture;

                if (_instance == null)
                {
                    _instance = new GameObject("SwipeGesture").AddComponent<SwipeGesture>();
                }
            }
            return _instance;
        }
    }

    public void StartRecognizingGesture()
    {
        // Callers may start it every frame: an ongoing recognition is kept.
        if (!_recognizing)
        {
            _recognizing = true;
            _tracking = false;
        }
    }

    public void StopRecognizingGesture()
    {
        _recognizing = false;
    }

    void Update()
    {
        if (!_recognizing || !Input.GetMouseButton(0))
        {
            _tracking = false;
            return;
        }

        // The first held frame after a release only records the start and reports nothing.
        Vector2 position = Input.mousePosition;
        // A move that takes too long starts over from where the finger is now.
        if (!_tracking || Time.time - _startTime > _maxTime)
        {
            _tracking = true;
            _startPosition = position;
            _startTime = Time.time;
            return;
        }

        Vector2 move = position - _startPosition;
        if (move.magnitude < _minDistance)
        {
            return;
        }

        Direction direction;
        float directionAngle;
        // Ties go to the horizontal axis, so a move of (40, -40) reports Right, not Down.
        if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
        {
            direction = move.x > 0 ? Direction.Right : Direction.Left;
            directionAngle = move.x > 0 ? 0f : 180f;
        }
        else
        {
            direction = move.y > 0 ? Direction.Up : Direction.Down;
            directionAngle = move.y > 0 ? 90f : -90f;
        }
        float absoluteAngle = Mathf.Rad2Deg * Mathf.Atan2(move.y, move.x);

        // Restarting here lets a stroke that keeps going report another swipe once it covers
        // _minDistance again.
        _startPosition = position;
        _startTime = Time.time;

        if (OnSwipeGestureComplete != null)
        {
            // Example: a move of (60, 30) gives Right with absolute angle 26.6 and relative angle
            // 26.6; a move of (-60, 30) gives Left, absolute 153.4 and relative DeltaAngle(180,
            // 153.4) = -26.6.
            OnSwipeGestureComplete(direction, position, TouchManager.ScreenToWorld(position), absoluteAngle, Mathf.DeltaAngle(directionAngle, absoluteAngle));
        }
    }
}
