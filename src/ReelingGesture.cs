using UnityEngine;

/// <summary>
/// While recognizing and the finger is down, circling reports each turn of the finger's movement
/// in revolutions: counterclockwise positive (reel out), clockwise negative (reel in).
/// </summary>
public class ReelingGesture : MonoBehaviour
{
    public event System.Action<float> OnReelingGestureUpdate;

    /// <summary>
    /// Pixels the finger must move before its direction counts, so jitter doesn't turn it.
    /// </summary>
    [SerializeField] private float _minMove = 5f;

    private bool _recognizing;
    private bool _hasLastPosition;
    private bool _hasLastDirection;
    private Vector2 _lastPosition;
    private Vector2 _lastDirection;

    private static ReelingGesture _instance;
    public static ReelingGesture Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ReelingGesture)) as ReelingGesture;

                if (_instance == null)
                {
                    _instance = new GameObject("ReelingGesture").AddComponent<ReelingGesture>();
                }
            }
            return _instance;
        }
    }

    public void StartRecognizingGesture()
    {
        _recognizing = true;
    }

    public void StopRecognizingGesture()
    {
        _recognizing = false;
        _hasLastPosition = false;
        _hasLastDirection = false;
    }

    void Update()
    {
        if (!_recognizing || !Input.GetMouseButton(0))
        {
            _hasLastPosition = false;
            _hasLastDirection = false;
            return;
        }

        Vector2 position = Input.mousePosition;
        if (!_hasLastPosition)
        {
            _lastPosition = position;
            _hasLastPosition = true;
            return;
        }

        Vector2 direction = position - _lastPosition;
        if (direction.magnitude < _minMove)
        {
            return;
        }

        if (_hasLastDirection)
        {
            // Signed angle from the last movement direction to this one.
            float cross = _lastDirection.x * direction.y - _lastDirection.y * direction.x;
            float dot = Vector2.Dot(_lastDirection, direction);
            float turn = Mathf.Rad2Deg * Mathf.Atan2(cross, dot) / 360f;
            if (OnReelingGestureUpdate != null) OnReelingGestureUpdate(turn);
        }

        _lastDirection = direction;
        _hasLastDirection = true;
        _lastPosition = position;
    }
}
