/*
 * Turns touch input into character movement. A tap-and-hold drives Run, which moves a hold marker,
 * turns the character toward the touch and raises run events; releasing the touch ends the run.
 * Point walks run as the MoveToPointRoutine coroutine, which raises walk events and waits until
 * the character's x is within _stopOffset of the target. Event subscriptions are added in OnEnable
 * and removed in OnDisable. On level completion, input is dropped and the character keeps running
 * right. Jump is a separate coroutine that applies scaled gravity until the character lands.
 */
using System.Collections;
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    [SerializeField]
    private float _stopOffset = 0.1f;
    private bool _canMove = true;
    private const float GRAVITY = 8;
    /// <summary>
    /// Y rotation captured in Start; facing right restores it, and facing left adds 180 degrees.
    /// </summary>
    private float _cachedRotationY;
    private WalkTarget _walkTarget;
    private WalkTarget _holdWalkTarget;
    private PlayerEvents _playerEvents;
    private Character _character;
    private bool _wallMove;
    public bool isRotatingMirrors = false;
    public bool IsGrounded
    {
        get { return GroundChecker.GroundCheckPlayer.IsGrounded; }
    }

    /// <summary>
    /// The argument means locked: passing true sets _canMove false, so Run and point walks stop
    /// instead of starting.
    /// </summary>
    public void LockCharacterMovement(bool canMove)
    {
        _canMove = !canMove;
    }
    void Awake()
    {
        // Two separate instances of the same prefab: one marks point walks, the other follows a
        // held touch.
        _walkTarget = (Instantiate(Resources.Load<GameObject>("WalkTarget")) as GameObject).GetComponent<WalkTarget>();
        _holdWalkTarget = (Instantiate(Resources.Load<GameObject>("WalkTarget")) as GameObject).GetComponent<WalkTarget>();
    }

    void Start()
    {
        _character = Character.Instance;
        _cachedRotationY = transform.rotation.eulerAngles.y;
        _playerEvents = PlayerEvents.Instance;

    }

    void OnEnable()
    {
        TouchManager.Instance.OnTapAndHold += Run;
        TouchManager.Instance.OnTapAndHoldEnd += StopRun;
        PlayerEvents.Instance.OnLevelComplete += LevelComplete;
        PlayerEvents.Instance.OnShootGun += StopMovement;
    }

    void Disable()
    {
        if (TouchManager.Instance)
        {
            TouchManager.Instance.OnTapAndHold -= Run;
            TouchManager.Instance.OnTapAndHoldEnd -= StopRun;
        }
        if (PlayerEvents.Instance)
        {
            PlayerEvents.Instance.OnShootGun -= StopMovement;
        }
    }

    void OnDisable()
    {
        Disable();
        if (PlayerEvents.Instance)
        {
            PlayerEvents.Instance.OnLevelComplete -= LevelComplete;
        }
    }

    void LevelComplete()
    {
        // Drops touch input so that only ExitLevel drives Run, while the LevelComplete
        // subscription stays until OnDisable.
        Disable();
        StartCoroutine(ExitLevel());
    }

    IEnumerator ExitLevel()
    {
        // Never ends by itself; it stops only through StopAllCoroutines or when the object is
        // disabled. Run stops only the point walk, so it keeps this routine going.
        while (true)
        {
            Run(transform.position + Vector3.right);
            yield return null;
        }

    }

    void Run(Vector3 touchPosition)
    {
        if (_character.Rope.IsInUse)
        {
            return;
        }
        // Run time is counted before the _canMove check, so locked frames still add to it.
        SessionMetrics.runDuration += Time.deltaTime;
        if (!_canMove)
        {
            StopMovement();
            return;
        }

        // Stopping by name works because every point walk is started with the string overload.
        StopCoroutine("MoveToPointRoutine");
        if (_wallMove)
        {
            TouchManager.Instance.enabled = true;
            _wallMove = false;
        }
        _holdWalkTarget.HoldGoToPosition(touchPosition);
        _walkTarget.Disappear();
        float diff = transform.position.x - touchPosition.x;
        // Small offsets leave facing unchanged: at x 2 with a touch at 2.3, diff is -0.3, so there
        // is no RunStart or turn; below 0.1, RunEnd is raised.
        if (IsGrounded && !isRotatingMirrors && Mathf.Abs(diff) > 0.4f)
        {
            _playerEvents.RunStart();
            if (diff < 0)
            {
                _character.Side = Character.SideFacing.RIGHT;
                transform.rotation = Quaternion.Euler(0, _cachedRotationY, 0);
            }
            else if (diff > 0)
            {
                _character.Side = Character.SideFacing.LEFT;
                transform.rotation = Quaternion.Euler(0, _cachedRotationY + 180, 0);
            }
        }
        else if (isRotatingMirrors)
        {
            _playerEvents.RunEnd();
            _playerEvents.RunEnd();
        }
        if (Mathf.Abs(diff) < 0.1f)
        {
            _playerEvents.RunEnd();
        }
    }

    void StopMovement()
    {
        _playerEvents.WalkEnd();
        _playerEvents.RunEnd();
    }

    void StopRun(Vector3 touchPosition)
    {
        // The hold marker ends even while the rope is in use; only the stop events are skipped.
        _holdWalkTarget.EndHold(touchPosition);
        if (_character.Rope.IsInUse)
        {
            return;
        }
        StopMovement();
    }

    void MoveToPoint(Vector3 touchPosition)
    {
        if (!_canMove)
        {
            StopMovement();
            return;
        }

        if (IsGrounded)
        {
            _walkTarget.GoToPosition(touchPosition);
            _holdWalkTarget.Disappear();
            // Also stops ExitLevel and any other coroutine started on this component.
            StopAllCoroutines();
            StartCoroutine("MoveToPointRoutine", touchPosition);
        }
    }

    public void WallHitMove(Vector3 touchPosition)
    {
        // Touch input stays disabled until MoveToPointRoutine reaches the point, or a hold
        // replaces it, and clears _wallMove.
        _walkTarget.renderer.enabled = false;
        _holdWalkTarget.renderer.enabled = false;
        // When airborne, the markers stay hidden, but no walk starts and input remains enabled.
        if (IsGrounded)
        {
            TouchManager.Instance.enabled = false;
            StopAllCoroutines();
            _wallMove = true;

            StartCoroutine("MoveToPointRoutine", touchPosition);
        }
    }

    public void MoveToEndPoint(Vector3 touchPosition)
    {
        _walkTarget.renderer.enabled = false;
        _holdWalkTarget.renderer.enabled = false;
        // Unlike WallHitMove, this respects the lock and leaves touch input enabled.
        if (!_canMove)
        {
            StopMovement();
            return;
        }
        if (IsGrounded)
        {
            StopAllCoroutines();
            StartCoroutine("MoveToPointRoutine", touchPosition);
        }
    }

    public void StopMovementOutro()
    {
        _playerEvents.WalkEnd();
        _playerEvents.RunEnd();
    }

    IEnumerator MoveToPointRoutine(Vector3 touchPosition)
    {
        _playerEvents.WalkStart();
        float diff = transform.position.x - touchPosition.x;
        // Facing is set once at the start; a diff of exactly zero keeps the current facing.
        if (diff < 0)
        {
            _character.Side = Character.SideFacing.RIGHT;
            transform.rotation = Quaternion.Euler(0, _cachedRotationY, 0);
        }
        else if (diff > 0)
        {
            _character.Side = Character.SideFacing.LEFT;
            transform.rotation = Quaternion.Euler(0, _cachedRotationY + 180, 0);
        }
        float movement = Mathf.Abs(diff);
        // The loop only measures and moves nothing, so it ends when something else brings x within
        // _stopOffset.
        while (movement > _stopOffset)
        {
            SessionMetrics.walkDuration += Time.deltaTime;
            movement = Mathf.Abs(transform.position.x - touchPosition.x);
            yield return null;
        }

        _walkTarget.Disappear();
        _playerEvents.WalkEnd();
        if (_wallMove)
        {
            TouchManager.Instance.enabled = true;
            _wallMove = false;
        }
    }

    public IEnumerator Jump(Vector3 direction)
    {
        var dir = direction;
        var jump = true;
        
        while (jump)
        {
            transform.position = transform.position.Z(0);
            // GRAVITY scales gravity eightfold: with gravity at -9.81 on y, dir.y falls about 78.5
            // per second.
            dir += Physics.gravity * GRAVITY * Time.deltaTime;
            transform.position += dir * Time.deltaTime;
            // Requiring downward velocity keeps the launch frame, while still grounded, from
            // ending the jump.
            if (IsGrounded && dir.y < 0)
            {
                jump = false;
            }
            yield return null;
        }

    }
}
