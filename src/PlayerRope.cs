/*
 * Simulates a 2D rope for the player in the XY plane: it lets the player aim at a surface, fires a
 * rope at it, and then either swings the player as a pendulum or pulls a hatch or clock hand.
 * PrepareShot checks and stores the target, ShootPreparedShot starts the ShootRopeAt coroutine,
 * and that coroutine grows the rope by raycasting each frame until it hits the prepared surface or
 * runs out of length. A hit leads to one of the Attach methods, and a miss leads to
 * RetractRopeAndDisappear. While the rope is attached, FixedUpdate runs each physics step: it pins
 * the rigidbody, applies queued reel input, steps the pendulum angle, unwraps segments and moves
 * the player to the rope end. OnRopeCollision, fed by a hidden cylinder collider, wraps the rope
 * around obstacles into _lockedRopeSegments. _ropeState gates every input handler, and releasing
 * the rope turns the angular velocity back into a rigidbody velocity.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PlayerRope : MonoBehaviour
{
    /// <summary>
    /// The transform is moved back by this many multiples of the test movement before sweeping.
    /// With the sweep length of twice the movement, a move of (0.1, 0) is tested from x-0.1 to
    /// x+0.1.
    /// </summary>
    private const int   SWEEPTEST_TEST_BACK_FACTOR = 1;
    /// <summary>
    /// Shifts the collision cylinder's centre this far along the rope, toward the rope end.
    /// </summary>
    private const float CYLINDER_OFFSET            = 0.05f;
    /// <summary>
    /// Margin in radians that the rope must swing back past a wrap's break angle before
    /// CanUnbreakLastRopeSegment lets the wrap go. Without it, a rope sitting exactly at the break
    /// angle would unwrap at once.
    /// </summary>
    private const float EXTRA_ANGLE_REQUIRED_TO_BREAK_ROPE = 0.024543693f;

    /// <summary>
    /// Cached in Awake. It also serves as the rope end, because GetEndOfRopeTransform returns it.
    /// </summary>
    private Transform _transform;
    private Animator _animator;

    private LineRenderer _lineRenderer;

    private Target _target;
    /// <summary>
    /// Written by PrepareShot and read by SetupTarget, so SetupTarget shows the last accepted shot.
    /// </summary>
    private Vector3 _targetLocation;

    /// <summary>
    /// Created once by InitializeRopeCylinder and active only while the rope is attached. Its
    /// contacts drive rope wrapping through OnRopeCollision.
    /// </summary>
    private Transform _ropeCylinder;
    private RopeCollider _ropeCollider;

    public float ropeWidth = 0.04f;

    [SerializeField] private Material _ropeMaterial;
    
    /// <summary>
    /// Starting length of a shot and the lowest length that reeling in can reach.
    /// </summary>
    [SerializeField] private float _minimumRopeLength = 1f;
    /// <summary>
    /// Caps how far a shot travels and the full rope length (wrapped segments plus the active one).
    /// Contacts farther than this from the pivot are also ignored in OnRopeCollision.
    /// </summary>
    [SerializeField] private float _maximumRopeLength = 7f;
    /// <summary>
    /// Units per second that a shot grows and a retract shrinks. At 25, going from the minimum of 1
    /// to the maximum of 7 takes (7-1)/25 = 0.24 s.
    /// </summary>
    [SerializeField] private float _ropeShootSpeed    = 25f;
    /// <summary>
    /// Multiplies each reel gesture delta into _tryReel.
    /// </summary>
    [SerializeField] [Range(1, 5)]  private float _reelSpeed      = 3f;
    [SerializeField] [Range(1, 20)] private float _swingSpeed     = 2f;
    /// <summary>
    /// A swipe adds _swipeSpeed / sqrt(active length) to the angular velocity. At 4 with a 4-unit
    /// rope, that adds 2 rad/s.
    /// </summary>
    [SerializeField] [Range(1, 15)] private float _swipeSpeed     = 4f;
    /// <summary>
    /// Multiplied into the angular velocity every physics step. At 50 steps per second, 0.99 leaves
    /// about 0.99^50 ≈ 0.61 of the speed after one second, gravity aside.
    /// </summary>
    [SerializeField] [Range(0.95f, 1)] private float _slowdownFactor = 0.99f;
    /// <summary>
    /// Distance the player is moved toward the anchor when a swing starts while grounded.
    /// </summary>
    [SerializeField] [Range(0, 5)]  private float _jumpBeforeSwing = 0.5f;
    /// <summary>
    /// A blocked swing reverses and scales the angular velocity by this factor, so 2 rad/s becomes
    /// -0.4 rad/s at 0.2.
    /// </summary>
    [SerializeField] [Range(0f, 1f)] private float _bounceFactor   = 0.2f;

    /// <summary>
    /// When set, DecideActualAttachPoint snaps to the middle of the surface's near edge instead of
    /// using the tapped point.
    /// </summary>
    [SerializeField] private bool _alwaysHitCenter = true;
    /// <summary>
    /// Read by GetReleaseVelocity to choose which release components are reshaped.
    /// </summary>
    [SerializeField] private ReleaseSpeedAdjustment _adjustReleaseSpeed;
    [SerializeField] [Range(0.1f, 2f)] private float _releaseFactor = 1;

    /// <summary>
    /// Layers the shot raycast may stick to.
    /// </summary>
    [SerializeField] private LayerMask _stickLayers;
    /// <summary>
    /// Layers that block aiming in PrepareShot and stop rope-end movement in CanMoveRopeEndBy.
    /// </summary>
    [SerializeField] private LayerMask _blockLayers;

    [SerializeField] private bool _debug;
        
    public Transform plungerGunBone;
    public Transform plunger;

    /// <summary>
    /// Reset to zero after a shot. _preparedSurface being null is what marks "nothing prepared".
    /// </summary>
    private Vector3 _preparedShotPoint = Vector3.zero;
    /// <summary>
    /// Marker for "no rigidbody position recorded yet". AttachRope sets it so the first FixedUpdate
    /// after attaching does not snap the player back to a stale position.
    /// </summary>
    private readonly Vector3 UNKNOWN_VECTOR3 = Vector3.one * -99999;

    /// <summary>
    /// Holds the attach time while the rope is attached. ReleaseRope overwrites it with the elapsed
    /// duration.
    /// </summary>
    private float tempSwingingDuration;
    /// <summary>
    /// While true, which lasts for WaitAfterHatch's one second, FixedUpdate, reel gestures and
    /// TryReel all do nothing.
    /// </summary>
    private bool _releasedHatchRecently;

    /// <summary>
    /// Read when ShootRopeAt starts. If it is false, the coroutine ends before anything changes,
    /// but ShootPreparedShot has already released any old rope and cleared the prepared shot.
    /// </summary>
    public bool CanShoot {
        get { return _canShoot; }
        set { _canShoot = value; }
    }
    public bool CanSwipeLeft {
        get { return _canSwipeLeft; }
        set { _canSwipeLeft = value; }
    }
    public bool CanSwipeRight {
        get { return _canSwipeRight; }
        set { _canSwipeRight = value; }
    }
    public bool CanReelIn {
        get { return _canReelIn; }
        set { _canReelIn = value; }
    }
    public bool CanReelOut {
        get { return _canReelOut; }
        set { _canReelOut = value; }
    }
    public bool CanLetGo {
        get { return _canLetGo; }
        set { _canLetGo = value; }
    }

    /// <summary>
    /// Wrapped segment lengths plus the active length. For example, segments of 2 and 1.5 with an
    /// active length of 3 give 6.5.
    /// </summary>
    public float FullRopeLength {
        get { return GetLengthOfLockedSegments() + _ropeLength; }
    }

    /// <summary>
    /// Only the part from the last wrap point (or the anchor) to the player.
    /// </summary>
    public float ActiveRopeSegmentLength {
        get { return _ropeLength; }
    }
    
    /// <summary>
    /// Returns true only when the tapped object is the surface the rope currently sticks to. That
    /// reference is set after a hit in ShootRopeAt and cleared on release and at the start of each
    /// shot.
    /// </summary>
    public bool TryReleaseRopeOnTap(GameObject surface) {
        if (surface == _currentStickableSurface) {
            LetGoOfRope();
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns true both for an accepted shot and when a shot is already in flight, in which case
    /// nothing new is stored. Returns false when the target is the ground underfoot, the wrong side
    /// of a hatch, a plain surface below the player, or a surface hidden behind something on a
    /// block layer.
    /// </summary>
    public bool PrepareShot(GameObject surface, Vector3 point) {
        if (_ropeState == RopeState.Shooting) {
            return true;
        }

        if (surface.collider == GroundChecker.GroundCheckPlayer.CurrentGroundCollider) {
            return false;
        }

        Vector3 ropeStart   = GetRopeOriginPoint();
        Vector3 ropeVector  = point - ropeStart;

        _hatch = surface.GetComponent<Hatch>();
        if (_hatch == null && surface.transform.parent != null) {
            _hatch = surface.transform.parent.GetComponent<Hatch>();
        }
        if (_hatch != null) {
            // DeltaAngle from the hatch's z rotation to the rope direction must be positive. With
            // the hatch at 0°, a rope pointing at 45° passes and one pointing at -45° is rejected.
            bool pullsHatch = Mathf.DeltaAngle(_hatch.transform.rotation.eulerAngles.z, Mathf.Rad2Deg * NormalizeAngle(Mathf.Atan2(ropeVector.y, ropeVector.x))) > 0;
            if (!pullsHatch) {
                return false;
            }
        }

        _clockSmallHand = surface.GetComponent<ClockSmallHand>();
        if (_clockSmallHand == null && surface.transform.parent != null) {
            _clockSmallHand = surface.transform.parent.GetComponent<ClockSmallHand>();
        }
        if (_hatch == null && _clockSmallHand == null) {
            // Only plain surfaces are checked here. Their collider top must not be below the
            // player's position, while hatches and clock hands may sit lower.
            if (surface.collider.bounds.max.y < GetEndOfRopeTransform().position.y) {
                return false;
            }
        }
        
        // The ray points at the tapped point but is only as long as the distance to the surface's
        // transform position. Any block-layer hit that is not the surface or one of its
        // descendants cancels the shot.
        float       surfaceDistance = Vector3.Distance(surface.transform.position, ropeStart);
        RaycastHit[] hitMiddle       = Physics.RaycastAll(ropeStart, ropeVector, surfaceDistance, _blockLayers.value);
        for (int i = 0; i < hitMiddle.Length; i++) {
            Collider c = hitMiddle[i].collider;
            if (!c.gameObject.Equals(surface) && !IsSameObjectOrChild(surface, c.gameObject)) {
                return false;
            }
        }
            
        _preparedSurface    = surface;
        _preparedShotPoint  = point;

        // Uses the same snapping as the shot itself, so the marker placed by SetupTarget matches
        // where the rope will aim.
        _targetLocation     = DecideActualAttachPoint(surface, point);

        // The event is held back while retracting. RetractRopeAndDisappear raises it when the
        // retract ends if a shot is still prepared.
        if (_ropeState != RopeState.Retracting) {
            PlayerEvents.Instance.ShootGun();
        }

        return true;
    }

    /// <summary>
    /// Moves the marker to the location from the last successful PrepareShot.
    /// </summary>
    public void SetupTarget() {
        _target.GoToPosition(_targetLocation);
    }

    /// <summary>
    /// Does nothing if no shot is prepared. In any state other than Unused or Shooting, including
    /// Retracting, it releases the current rope first, which is subject to _canLetGo, and then
    /// starts the shot and clears the prepared data.
    /// </summary>
    public void ShootPreparedShot() {
        if (_preparedSurface == null) {
            return;
        }

        if (_ropeState != RopeState.Unused && _ropeState != RopeState.Shooting) {
            ReleaseSwingingRope();
        }
        
        StartCoroutine(ShootRopeAt(_preparedSurface, _preparedShotPoint));
        _preparedSurface    = null;
        _preparedShotPoint  = Vector3.zero;
    }

    /// <summary>
    /// Defaults to Unused, the enum's zero value.
    /// </summary>
    private RopeState _ropeState;

    /// <summary>
    /// Allows one swipe per swing direction. UpdateSwipeAbility sets it again when the direction
    /// flips or the swing settles.
    /// </summary>
    private bool _canSwipe;
    private bool _canSwipeLeft = true;
    private bool _canSwipeRight = true;
    private bool _canReelIn = true;
    private bool _canReelOut = true;
    private bool _canLetGo = true;

    private bool _canShoot = true;
    private float _ropeLength;     // L (length of the rope)

    /// <summary>
    /// Measured counterclockwise from +x around _ropeStartPoint, so a rope hanging straight down
    /// has an angle of -pi/2.
    /// </summary>
    private float _ropeAngle;      // phi (angle of the pendulum in radian)
    private float _ropeAngularVelocity;    // the speed phi changes with
    
    /// <summary>
    /// The rope leaves the player 2/3 of a unit above the pivot. GetRopeOriginPoint adds this
    /// offset and MoveCharacter subtracts it, keeping the two consistent.
    /// </summary>
    private readonly Vector3 CHARACTER_ROPE_OFFSET = Vector3.up / 3 * 2;
    /// <summary>
    /// Scratch list that OnRopeCollision clears and refills on every call.
    /// </summary>
    private readonly List<RopeCollisionStruct>  _ropeCollisions         = new List<RopeCollisionStruct>();
    /// <summary>
    /// Wrapped segments, ordered from the anchor outward. The last segment ends where
    /// _ropeStartPoint now is.
    /// </summary>
    private readonly List<LockedRopeSegment>    _lockedRopeSegments     = new List<LockedRopeSegment>();

    /// <summary>
    /// Pivot of the active segment: the anchor, or the latest wrap point.
    /// </summary>
    private Vector2 _ropeStartPoint      = Vector2.zero;
    /// <summary>
    /// Rope end as last computed by AttachRope or FixedUpdate. Wrapping and unwrapping measure the
    /// new active length to it.
    /// </summary>
    private Vector2 _ropeEndPoint        = Vector2.zero;

    private float _currentSwingDirectionSign;
    
    private GameObject      _currentStickableSurface;

    /// <summary>
    /// Player position at the end of the last physics step. The next FixedUpdate restores it before
    /// doing anything else, which undoes any movement the physics engine applied in between.
    /// </summary>
    private Vector3 _rigidbodyPosition;

    private Hatch           _hatch;
    private ClockSmallHand  _clockSmallHand;
    /// <summary>
    /// Pending reel amount, where a negative value shortens the rope. FixedUpdate consumes it and
    /// resets it to zero.
    /// </summary>
    private float           _tryReel;

    /// <summary>
    /// Payload sent with the "OnRopeCollisionStay" message when a sweep test hits a block layer.
    /// </summary>
    public struct RopeCollision {
        public Vector3  point;
        public Collider collider;

        public RopeCollision(Vector3 point, Collider collider) {
            this.point      = point;
            this.collider   = collider;
        }
    }

    [System.Serializable]
    public class ReleaseSpeedAdjustment
    {
        public bool horizontal = true;
        public bool vertical = true;
    }

    /// <summary>
    /// Candidate wrap point, with the signed angle in degrees between the rope's current angle and
    /// the direction from the pivot to the point.
    /// </summary>
    private struct RopeCollisionStruct {
        public Vector2 point;
        public float angleDifference;

        public RopeCollisionStruct(Vector2 point, float angleDifference) {
            this.point              = point;
            this.angleDifference    = angleDifference;
        }

        public override string ToString() {
            return string.Format("(" + point.x + "," + point.y + "," + angleDifference.ToString("0.00000000") + ")");
        }
    }

    /// <summary>
    /// endBreakAngle is the direction from start to end in radians. endBreakDirection is the sign
    /// of the angular velocity at the moment of wrapping. Length is computed once, in the
    /// constructor.
    /// </summary>
    private struct LockedRopeSegment {
        public Vector2  startPoint;
        public Vector2  endPoint;
        public float    endBreakAngle;
        public float    endBreakDirection;
        public float    length;
        

        public LockedRopeSegment(Vector2 startPoint, Vector2 endPoint, float endBreakAngle, float endBreakDirection) {
            this.startPoint         = startPoint;
            this.endPoint           = endPoint;
            this.endBreakAngle      = endBreakAngle;
            this.endBreakDirection  = endBreakDirection;
            this.length             = Vector2.Distance(endPoint, startPoint);
        }

        public override string ToString() {
            return string.Format("({0}=>{1}): {2} ({3})", this.startPoint, this.endPoint, this.endBreakAngle, this.endBreakDirection);
        }
    }

    /// <summary>
    /// Set when FixedUpdate unwraps during this step, and cleared at the start of each step.
    /// </summary>
    private bool _hasUnbrokenRopeInThisFixedUpdate = false;

    /// <summary>
    /// Swinging, OnHatch and OnClockSmallHand are the attached states that FixedUpdate simulates.
    /// </summary>
    private enum RopeState {
        Unused          = 0,
        Shooting        = 1,
        Retracting      = 2,
        Swinging        = 3,
        OnHatch         = 4,
        OnClockSmallHand = 5,
    }

    /// <summary>
    /// Loads the "Target" resource and instantiates one marker per component.
    /// </summary>
    private void Awake() {
        _animator   = GetComponent<Animator>();
        _target     = (Instantiate(Resources.Load<GameObject>("Target")) as GameObject).GetComponent<Target>();
        _transform  = transform;
    }
    
    /// <summary>
    /// The line renderer is set up again on every enable, while the cylinder is created only once.
    /// </summary>
    private void OnEnable() {
        TouchManager.Instance.OnTap += OnTap;
        TouchManager.Instance.OnTapAndHoldStart += OnTapAndHoldStart;
        TouchManager.Instance.OnTapAndHoldEnd   += OnTapAndHoldEnd;
        
        InitializeLineRenderer();
        if (_ropeCylinder == null) {
            InitializeRopeCylinder();
        }
    }

    /// <summary>
    /// Releases only in the attached states. Taps while shooting or retracting are ignored.
    /// </summary>
    private void OnTap(Vector3 worldPosition) {
        if (_ropeState != RopeState.Unused && _ropeState != RopeState.Shooting && _ropeState != RopeState.Retracting) {
            LetGoOfRope();
        }
    }

    /// <summary>
    /// Unsubscribes only if the TouchManager instance still exists.
    /// </summary>
    private void OnDisable() {
        if (TouchManager.Instance != null) {
            TouchManager.Instance.OnTap             -= OnTap;
            TouchManager.Instance.OnTapAndHoldStart -= OnTapAndHoldStart;
            TouchManager.Instance.OnTapAndHoldEnd   -= OnTapAndHoldEnd;
        }
    }

    /// <summary>
    /// Swaps the primitive's collider for a BoxCollider, hides the renderer and adds a rigidbody
    /// with gravity turned off. Its collisions reach OnRopeCollision through
    /// RopeCollider.OnCollision.
    /// </summary>
    private void InitializeRopeCylinder() {
        _ropeCylinder = GameObject.CreatePrimitive(PrimitiveType.Cylinder).transform;
        Destroy(_ropeCylinder.collider);
        var col         = _ropeCylinder.gameObject.AddComponent<BoxCollider>();
        col.isTrigger   = false;

        _ropeCylinder.renderer.enabled = false;
        var rb = _ropeCylinder.gameObject.AddComponent<Rigidbody>();
        rb.useGravity = false;

        _ropeCylinder.localScale        = new Vector3(1, 0.0001f, 0.0001f);
        _ropeCylinder.gameObject.layer  = 16;
        _ropeCylinder.gameObject.SetActive(false);
        
        _ropeCollider               = _ropeCylinder.gameObject.AddComponent<RopeCollider>();
        _ropeCollider.OnCollision   += OnRopeCollision;
    }

    /// <summary>
    /// Reuses a LineRenderer already on the object, if there is one.
    /// </summary>
    private void InitializeLineRenderer() {
        _lineRenderer = gameObject.GetComponent<LineRenderer>();
        if (_lineRenderer == null) {
            _lineRenderer = gameObject.AddComponent<LineRenderer>();
        }

        _lineRenderer.SetWidth(ropeWidth, ropeWidth);
        _lineRenderer.renderer.material = _ropeMaterial;
        _lineRenderer.enabled = false;
    }

    /// <summary>
    /// Overwrites the pending reel amount instead of adding to it, so only the latest update in a
    /// physics step counts. A delta of -0.1 with _reelSpeed 3 stores -0.3, which reels in.
    /// </summary>
    private void OnReelingGestureUpdate(float delta) {
        if (_releasedHatchRecently) {
            return;
        }

        if ((delta < 0 && !_canReelIn) || (delta > 0 && !_canReelOut)) {
            return;
        }

        if (_ropeState == RopeState.Swinging || _ropeState == RopeState.OnHatch || _ropeState == RopeState.OnClockSmallHand) {
            _tryReel = delta * _reelSpeed;
        }
    }

    /// <summary>
    /// Left adds negative angular velocity and right adds positive. Either one clears _canSwipe
    /// until the swing changes direction.
    /// </summary>
    private void OnSwipeGestureComplete(SwipeGesture.Direction simpleDirection, Vector2 endScreenPosition, Vector3 endWorldPosition, float absoluteAngle, float angleRelativeToDirection) {
        if (_ropeState != RopeState.Swinging || !_canSwipe) {
            return;
        }

        if (simpleDirection == SwipeGesture.Direction.Left && _canSwipeLeft) {
            AddRopeVelocity(-_swipeSpeed / Mathf.Sqrt(_ropeLength)); 
            PlayerEvents.Instance.AddSwingingForce(-1f);
            _canSwipe = false;
        }
        else if (simpleDirection == SwipeGesture.Direction.Right && _canSwipeRight) {
            AddRopeVelocity(_swipeSpeed / Mathf.Sqrt(_ropeLength)); 
            PlayerEvents.Instance.AddSwingingForce(1f);
            _canSwipe = false;
        }
    }

    /// <summary>
    /// Removing the handler before adding it keeps a single subscription, even after repeated
    /// holds.
    /// </summary>
    private void OnTapAndHoldStart(Vector3 worldPosition) {
        if (_ropeState == RopeState.Swinging || _ropeState == RopeState.OnHatch || _ropeState == RopeState.OnClockSmallHand) {
            ReelingGesture.Instance.StartRecognizingGesture();
            ReelingGesture.Instance.OnReelingGestureUpdate -= OnReelingGestureUpdate;
            ReelingGesture.Instance.OnReelingGestureUpdate += OnReelingGestureUpdate;
        }

        if (_ropeState == RopeState.Swinging) {
            SwipeGesture.Instance.StartRecognizingGesture();
            SwipeGesture.Instance.OnSwipeGestureComplete -= OnSwipeGestureComplete;
            SwipeGesture.Instance.OnSwipeGestureComplete += OnSwipeGestureComplete;
        }
    }

    /// <summary>
    /// Stops the gestures that OnTapAndHoldStart started for the same states.
    /// </summary>
    private void OnTapAndHoldEnd(Vector3 worldPosition) {
        if (_ropeState == RopeState.Swinging || _ropeState == RopeState.OnHatch || _ropeState == RopeState.OnClockSmallHand) {
            ReelingGesture.Instance.StopRecognizingGesture();
            ReelingGesture.Instance.OnReelingGestureUpdate -= OnReelingGestureUpdate;
            PlayerEvents.Instance.ReelStop();
        }

        if (_ropeState == RopeState.Swinging) {
            SwipeGesture.Instance.StopRecognizingGesture();
            SwipeGesture.Instance.OnSwipeGestureComplete -= OnSwipeGestureComplete;
        }
    }

    /// <summary>
    /// Drops z. FromVector2 puts z back at 0.
    /// </summary>
    private Vector2 FromVector3(Vector3 input) {
        return new Vector2(input.x, input.y);
    }

    private Vector3 FromVector2(Vector2 input) {
        return new Vector3(input.x, input.y, 0);
    }

    /// <summary>
    /// Angle is in radians from +x. For a centre of (0,0), an angle of -pi/2 and a radius of 3, the
    /// result is (0,-3).
    /// </summary>
    private static Vector2 CalculateCirclePoint(Vector2 center, float angle, float radius) {
        return new Vector2(center.x + radius * Mathf.Cos(angle), center.y + radius * Mathf.Sin(angle));
    }

    private Vector2 CalculateRopeEndPoint() {
        return CalculateCirclePoint(_ropeStartPoint, _ropeAngle, _ropeLength);
    }

    /// <summary>
    /// Same offset that MoveCharacter subtracts.
    /// </summary>
    private Vector3 GetRopeOriginPoint()
    {
        return _transform.position + CHARACTER_ROPE_OFFSET;
    }   

    private void MoveCharacter(Vector3 ropePosition)
    {
        // Uses MovePosition on the player's own rigidbody.
        rigidbody.MovePosition(ropePosition - CHARACTER_ROPE_OFFSET);
    }

    /// <summary>
    /// Speed is ω·r along the counterclockwise tangent. At an angle of -pi/2 with ω 2 and r 3, the
    /// unit normal is (0,-1), the tangent is (1,0) and the result is (6,0).
    /// </summary>
    private static Vector2 CircularToLinearVelocity(float angle, float radius, float angularVelocity) {
        Vector2 tangent = GetTangentForAngle(angle);
        return tangent * angularVelocity * radius;
    }

    private static Vector2 GetTangentForAngle(float angle) {
        // tangent is perpendicular to the location we're interested in          
        Vector2 tangentDirection = CalculateCirclePoint(Vector2.zero, angle, 1); // normal
        return new Vector2(-tangentDirection.y, tangentDirection.x).normalized; // tangent
    }

    private Vector2 GetLinearVelocity() {
        return CircularToLinearVelocity(_ropeAngle, _ropeLength, _ropeAngularVelocity);
    }

    /// <summary>
    /// Starts from the tangential velocity. If it points upward, each enabled axis is rebuilt from
    /// sqrt(|sin|) or sqrt(|cos|) instead of sin or cos, which enlarges it. At -30° with ω 2 and L
    /// 3, (3.0, 5.20) becomes (4.24, 5.58), and the result is then scaled by _releaseFactor.
    /// </summary>
    public Vector2 GetReleaseVelocity() {
        Vector2 velocity = GetLinearVelocity();
        if (!_adjustReleaseSpeed.horizontal && !_adjustReleaseSpeed.vertical) {
            return velocity * _releaseFactor;
        }

        if (velocity.y > 0) {
            if (_adjustReleaseSpeed.horizontal) {
                float   sinAngle = Mathf.Sin(_ropeAngle);
                float   sinSign  = Mathf.Sign(sinAngle);
                velocity.x  = -sinSign * Mathf.Sqrt(Mathf.Abs(sinAngle)) * _ropeAngularVelocity * _ropeLength;

            }
            
            if (_adjustReleaseSpeed.vertical) {
                float   cosAngle = Mathf.Cos(_ropeAngle);
                float   cosSign  = Mathf.Sign(cosAngle);
                velocity.y = cosSign * Mathf.Sqrt(Mathf.Abs(cosAngle)) * _ropeAngularVelocity * _ropeLength;
                
            }
        }

        return velocity * _releaseFactor;
    }

    /// <summary>
    /// Does nothing if the player is grounded. Otherwise, root motion stays off until the player
    /// lands.
    /// </summary>
    private IEnumerator ActivateAnimatorWhenGrounded() {
        if (GroundChecker.GroundCheckPlayer.IsGrounded) {
            yield break;
        }

        _animator.applyRootMotion = false;
        while (!GroundChecker.GroundCheckPlayer.IsGrounded) {
            yield return null;
        }

        _animator.applyRootMotion = true;
    }

    /// <summary>
    /// Moves the player back by the movement, sweeps the rigidbody forward over twice that distance
    /// and restores the position. Hits on other layers are ignored. The first block-layer hit sends
    /// "OnRopeCollisionStay" with its point and collider and returns false.
    /// </summary>
    private bool CanMoveRopeEndBy(Vector2 movementToTest) {
        Vector3   oldPosition = _transform.position;
        _transform.position -= FromVector2(movementToTest) * SWEEPTEST_TEST_BACK_FACTOR;
        
        _sweepTestResults = GetEndOfRopeRigidBody().SweepTestAll(FromVector2(movementToTest), movementToTest.magnitude * 2);
        _transform.position = oldPosition;

        if (_debug && _sweepTestResults.Length > 0) {
            Debug.Log(Time.time.ToString("0.0000") + " > MoveTest gave " + _sweepTestResults.Length + " results ");
        }
               
        for (int i = 0; i < _sweepTestResults.Length; i++)
        {
            if (IsBlockingLayer(_sweepTestResults[i].collider.gameObject.layer)) {
                RopeCollision p = new RopeCollision(_sweepTestResults[i].point, _sweepTestResults[i].collider);
                SendMessage("OnRopeCollisionStay", p);
                return false;
            }
        }

        _transform.position = oldPosition;

        return true;
    }

    private RaycastHit[] _sweepTestResults;
   
    /// <summary>
    /// Measures from the transform position, not from the rope end formula.
    /// </summary>
    private bool CanMoveRopeEndTo(Vector2 positionToTest) {
        return CanMoveRopeEndBy(positionToTest - FromVector3(GetEndOfRopeTransform().position));
    }

    /// <summary>
    /// Tests the chord from the current end point to the end point after rotating by deltaAngle.
    /// </summary>
    private bool CanMoveRopeEndByAngle(float deltaAngle) {
        return CanMoveRopeEndBy(CalculateCirclePoint(_ropeStartPoint, _ropeAngle + deltaAngle, _ropeLength) - CalculateRopeEndPoint());
    }

    /// <summary>
    /// Also requires the full length plus the move's magnitude to fit within the maximum. With a
    /// pivot at (0,0), an end at (0,-3) and a move of (0,0.3), the new length is 2.7 + 0.15 = 2.85,
    /// the angle stays -pi/2 and the swing stops.
    /// </summary>
    private bool TryMoveRopeEndPointBy(Vector2 moveBy) {
        if (CanMoveRopeEndBy(moveBy) && CanAddToRopeLength(moveBy.magnitude))
        {
            Vector2 ropeVector = CalculateRopeEndPoint() + moveBy - _ropeStartPoint;
            ChangeRopeLength(ropeVector.magnitude + moveBy.magnitude / 2);
            _ropeAngle      = Mathf.Atan2(ropeVector.y, ropeVector.x);
            ResetRopeVelocity();
            
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The anchor: the start of the first wrapped segment, or the pivot if the rope has no wraps.
    /// </summary>
    private Vector2 GetFirstRopePoint() {
        if (_lockedRopeSegments.Count > 0) {
            return _lockedRopeSegments[0].startPoint;
        }
        
        return _ropeStartPoint;
    }

    /// <summary>
    /// With wraps, it rebuilds the first segment and takes the change out of the active length, but
    /// only while that length is above the minimum. A first segment growing from 2 to 2.5 cuts an
    /// active length of 3 to 2.5, so the total stays the same.
    /// </summary>
    private void SetFirstRopePoint(Vector2 newPoint) {
        if (_lockedRopeSegments.Count > 0){
            LockedRopeSegment currentFirstSegment = _lockedRopeSegments[0];
            LockedRopeSegment newSegment = CreateLockedRopeSegment(newPoint, currentFirstSegment.endPoint, currentFirstSegment.endBreakDirection);
            float lengthDifference = Vector2.Distance(newPoint, currentFirstSegment.endPoint) - Vector2.Distance(currentFirstSegment.startPoint, currentFirstSegment.endPoint);
            _lockedRopeSegments[0] = newSegment;
            if (_ropeLength > _minimumRopeLength) {
                _ropeLength -= lengthDifference;
            }
        }
        else {
            _ropeStartPoint = newPoint;
        }
    }

    /// <summary>
    /// From a start of (0,0) to an end of (0,-3), the centre goes to (0,-1.55) and the rotation is
    /// -90° about z.
    /// </summary>
    private void SetCylinderPosition(Vector2 start, Vector2 end) {
        var center      = end - start;
        var middle      = start + (center / 2);
        middle += center.normalized * CYLINDER_OFFSET;
        var angle       = Mathf.Rad2Deg * Mathf.Atan2(center.y, center.x);

        _ropeCylinder.position = FromVector2(middle);
        _ropeCylinder.localRotation = Quaternion.Euler(0, 0, angle);

        _ropeCylinder.localScale = _ropeCylinder.localScale.X(_ropeLength * 0.9f);
    }

    /// <summary>
    /// For example, 4 rad gives Repeat(7.142, 6.283) - 3.142 ≈ -2.283.
    /// </summary>
    private float NormalizeAngle(float angle) {
        // Wraps into -pi to pi, also for angles below -pi.
        return Mathf.Repeat(angle + Mathf.PI, 2 * Mathf.PI) - Mathf.PI;
    }

    /// <summary>
    /// Rescales the angular velocity so that ω·L, the linear speed, stays the same. Shortening from
    /// 3 to 2 at ω 2 gives ω 3.
    /// </summary>
    private void ChangeRopeLength(float newLength) {
        float oldLength = _ropeLength;
        _ropeLength     = newLength;
        ChangeRopeVelocity(_ropeAngularVelocity / newLength * oldLength);
    }

    private void ChangeRopeVelocity(float newVelocity) {
        _ropeAngularVelocity    = newVelocity;
    }

    private void AddRopeVelocity(float velocityAdd) {
        ChangeRopeVelocity(_ropeAngularVelocity + velocityAdd);    
    }

    private void ResetRopeVelocity() {
        _ropeAngularVelocity = 0;
    }

    private float GetLengthOfLockedSegments() {
        float lengthOfLockedSegments = 0;
        for (int i = 0; i < _lockedRopeSegments.Count; i++) {
            lengthOfLockedSegments += _lockedRopeSegments[i].length;
        }

        return lengthOfLockedSegments;
    }

    /// <summary>
    /// A negative value passes whenever the current total is within the maximum. With locked
    /// segments of 2, an active length of 4 and a maximum of 7, adding 1 passes and adding 1.5
    /// fails.
    /// </summary>
    private bool CanAddToRopeLength(float lengthAdd) {
        return GetLengthOfLockedSegments() + _ropeLength + lengthAdd <= _maximumRopeLength;
    }

    /// <summary>
    /// For layer 3, the mask is 8, and the test is true only if bit 3 of _blockLayers is set.
    /// </summary>
    private bool IsBlockingLayer(int layerNo) {
        int layerMask = 1 << layerNo;
        return (layerMask & _blockLayers.value) == layerMask;
    }

    /// <summary>
    /// Walks up from objectToTest through its parents, looking for parentObject.
    /// </summary>
    private bool IsSameObjectOrChild(GameObject parentObject, GameObject objectToTest) {
        Transform currentTransform  = objectToTest.transform;
        Transform searchTransform   = parentObject.transform;
        while (currentTransform != null) {
            if (currentTransform == searchTransform) {
                return true;
            }
            currentTransform = currentTransform.parent;
        }
        
        return false;
    }

    /// <summary>
    /// Reverses the swing and scales it by _bounceFactor.
    /// </summary>
    private void BounceBack() {
        PlayerEvents.Instance.SwingingStop();
        ChangeRopeVelocity(_ropeAngularVelocity * -_bounceFactor);
    }

    /// <summary>
    /// Only contacts within the maximum length of the pivot are kept, and only those whose signed
    /// angle (rope angle minus contact direction) has the same sign as the angular velocity. They
    /// are sorted by smallest angle. A point wraps the rope unless it equals the previous wrap or
    /// lies closer to the original pivot than the farthest wrap so far. For example, contacts at
    /// distances 1.0, 0.8 and 1.5 in sorted order wrap at 1.0 and 1.5.
    /// </summary>
    private void OnRopeCollision(Collision col) {
        if (_hasUnbrokenRopeInThisFixedUpdate) { // if the rope has already been broken, dont process this collision as it will only lead to doubles
            if (_debug) {
                Util.Debug.Log("Was going to break rope, but had already happened", 10f);
            }
            return;
        }

        _ropeCollisions.Clear();
        for (int i = 0; i < col.contacts.Length; i++) {
            Vector2 point = col.contacts[i].point;
            Vector2 ropeVector = point - _ropeStartPoint;
            if (ropeVector.magnitude > _maximumRopeLength) {
                continue;
            }
            float angleDifference = Mathf.DeltaAngle(Mathf.Rad2Deg * Mathf.Atan2(ropeVector.y, ropeVector.x), Mathf.Rad2Deg * _ropeAngle);

            if (Mathf.Sign(angleDifference) == Mathf.Sign(_ropeAngularVelocity)) {
                _ropeCollisions.Add(new RopeCollisionStruct(point, angleDifference));
            }
        }

        Vector2[] sortedPoints = _ropeCollisions.OrderBy(rcs => Mathf.Abs(rcs.angleDifference)).Select(rcs => rcs.point).ToArray();

        Vector2 lastPoint       = _ropeStartPoint;
        Vector2 previousPoint   = _ropeStartPoint;

        float   maxDistance     = 0;
        for (int i = 0; i < sortedPoints.Length; i++) {
            float distance = Vector2.Distance(sortedPoints[i], previousPoint);
            if (_debug) Debug.Log("SORT RESULT " + i + ": " + distance.ToString("0.0000000") + ": " + sortedPoints[i]);
            if (sortedPoints[i] == lastPoint) {
                continue;
            }
            else if (distance < maxDistance) {
                continue;
            }
            else {
                BreakRopeInPoint(sortedPoints[i]);
                lastPoint   = sortedPoints[i];
                maxDistance = distance;
            }
        }
    }

    /// <summary>
    /// A collision on the player's own collider while swinging bounces the swing back.
    /// </summary>
    private void OnCollisionEnter(Collision col) {
        if (_ropeState == RopeState.Swinging) {
            StopSwingOnRopeEndCollision();
        }
    }

    private void StopSwingOnRopeEndCollision() {
        BounceBack();
    }

    private LockedRopeSegment CreateLockedRopeSegment(Vector2 startPoint, Vector2 endPoint, float endBreakDirection) {
        Vector2 ropeVector      = endPoint - startPoint;
        float   endBreakAngle   = Mathf.Atan2(ropeVector.y, ropeVector.x);

        return new LockedRopeSegment(startPoint, endPoint, endBreakAngle, endBreakDirection);
    }

    /// <summary>
    /// Pushes a segment from the current pivot to the point, makes the point the new pivot and sets
    /// the length to the distance to the cached end point, leaving _ropeAngle as it was. From a
    /// pivot of (0,0) with the end at (2,-2), wrapping at (1,0) gives a length of 2.24 and scales ω
    /// up by 2.83/2.24.
    /// </summary>
    private void BreakRopeInPoint(Vector2 point) {
        if (_ropeStartPoint == point) {
            return;
        }

        if (_debug) Debug.Log(Time.time.ToString("0.0000") + " ******************** BREAK ROPE IN " + point + " (start: " + _ropeStartPoint + ", end: " + CalculateRopeEndPoint() + ")");

        LockedRopeSegment segment = CreateLockedRopeSegment(_ropeStartPoint, point, Mathf.Sign(_ropeAngularVelocity));
        
        _lockedRopeSegments.Add(segment);
        _ropeStartPoint     = point;

        ChangeRopeLength(Vector2.Distance(_ropeStartPoint, _ropeEndPoint));
        UpdateLineRenderer();
    }

    /// <summary>
    /// Draws one vertex per wrapped segment start, then the pivot, then the gun bone. Two wraps
    /// give four vertices: the anchor, wrap 1, wrap 2 and the gun.
    /// </summary>
    private void UpdateLineRenderer() {
        _lineRenderer.SetVertexCount(_lockedRopeSegments.Count + 2);
        for (int i = 0; i < _lockedRopeSegments.Count; i++) {
            _lineRenderer.SetPosition(i, _lockedRopeSegments[i].startPoint);
        }

        _lineRenderer.SetPosition(_lockedRopeSegments.Count, _ropeStartPoint);
        _lineRenderer.SetPosition(_lockedRopeSegments.Count + 1, plungerGunBone.transform.position);
    }

    /// <summary>
    /// Pops the newest wrap. Its start becomes the pivot again, and the length is measured to the
    /// cached end point.
    /// </summary>
    private void UnbreakLastRopeSegment() {
        if (_lockedRopeSegments.Count == 0) {
            return;
        }

        LockedRopeSegment lastSegment   = _lockedRopeSegments[_lockedRopeSegments.Count - 1];
        _lockedRopeSegments.Remove(lastSegment);

        _ropeStartPoint         = lastSegment.startPoint;
        ChangeRopeLength(Vector2.Distance(_ropeStartPoint, _ropeEndPoint));
        UpdateLineRenderer();
    }

    /// <summary>
    /// True when the rope has swung back past the wrap's angle by more than the margin. With a
    /// break angle of -1.0 and a direction of +1, a rope angle of -1.1 gives -0.1 + 0.0245 &lt; 0,
    /// which unwraps, while -1.01 gives +0.0145, which keeps the wrap.
    /// </summary>
    private bool CanUnbreakLastRopeSegment() {
        if (_lockedRopeSegments.Count == 0) {
            return false;
        }

        LockedRopeSegment lastSegment   = _lockedRopeSegments[_lockedRopeSegments.Count - 1];
        float             angleDifference = _ropeAngle - lastSegment.endBreakAngle;
        if (_debug) Util.Debug.Persistent("RopeAngle", _ropeAngle + ", segmentBreakAngle: " + lastSegment.endBreakAngle);
        if (_debug) Util.Debug.Persistent("AngleDiff", angleDifference + " * " + lastSegment.endBreakDirection + " = " + (angleDifference * lastSegment.endBreakDirection));

        return NormalizeAngle((angleDifference * lastSegment.endBreakDirection) + EXTRA_ANGLE_REQUIRED_TO_BREAK_ROPE) < 0;
    }

    /// <summary>
    /// Also true while shooting and retracting.
    /// </summary>
    public bool IsInUse
    {
        get
        {
            return (_ropeState != RopeState.Unused);
        }
    }

    public bool IsSwinging
    {
        get {
            return (_ropeState == RopeState.Swinging);
        }
    }

    public bool IsOnHatch {
        get {
            return (_ropeState == RopeState.OnHatch);
        }
    }

    /// <summary>
    /// Any non-Unused state other than OnHatch, including Shooting and Retracting, goes through
    /// ReleaseSwingingRope.
    /// </summary>
    public void LetGoOfRope()
    {
        if (IsOnHatch) {
            ReleaseHatchRope();
        } else if (IsInUse) {
            ReleaseSwingingRope();   
        }       
    }

    /// <summary>
    /// For one second, FixedUpdate and the reel input are paused. After that, the landing and
    /// reel-stop events fire and reel recognition stops.
    /// </summary>
    private IEnumerator WaitAfterHatch() {
        _releasedHatchRecently = true;
        yield return new WaitForSeconds(1);
        PlayerEvents.Instance.Landing();
        PlayerEvents.Instance.ReelStop();
        ReelingGesture.Instance.StopRecognizingGesture();
        _releasedHatchRecently = false;
    }

    /// <summary>
    /// Both release paths honour _canLetGo and differ only in the event they raise.
    /// </summary>
    private void ReleaseSwingingRope() {
        if (!_canLetGo) {
            return;
        }
        ReleaseRope();
        PlayerEvents.Instance.JumpOffRope();
    }

    private void ReleaseHatchRope() {
        if (!_canLetGo) {
            return;
        }
        ReleaseRope();
        PlayerEvents.Instance.DeactivateRope();
    }

    /// <summary>
    /// The release velocity is set after DeactivateRope. This works because GetReleaseVelocity
    /// reads only the angle, the length and ω, which deactivating leaves unchanged, and because
    /// FixedUpdate no longer zeroes the velocity once the state is Unused.
    /// </summary>
    private void ReleaseRope() {
        tempSwingingDuration = Time.time - tempSwingingDuration;
        SessionMetrics.swingingDuration += tempSwingingDuration;
        _currentStickableSurface = null;
        StartCoroutine(ActivateAnimatorWhenGrounded());
        DeactivateRope();
        
        GetEndOfRopeRigidBody().velocity = FromVector2(GetReleaseVelocity());
    }

    private Transform GetEndOfRopeTransform() {
        return _transform;
    }

    private Rigidbody GetEndOfRopeRigidBody() {
        return rigidbody;
    }

    private void DeactivateRope() {
        plunger.gameObject.SetActive(false);
        _ropeState                      = RopeState.Unused;
        _lineRenderer.enabled           = false;
        _ropeCylinder.gameObject.SetActive(false);
    }

    private GameObject      _preparedSurface;

    /// <summary>
    /// Hatches within 5° of 90° or 270° count as vertical and snap to the side facing the player,
    /// at their vertical centre. Everything else snaps to its horizontal centre, on the top edge if
    /// the player is at or above it, or else on the bottom edge. For bounds x 2..4 and y 5..6 with
    /// the player at y 3, the result is (3,5,0).
    /// </summary>
    private Vector3 DecideActualAttachPoint(GameObject surface, Vector3 point) {
        if (_alwaysHitCenter) {
            bool isHorizontal = true;
            float surfaceAngle = surface.transform.eulerAngles.z;
            if (surface.GetComponent<Hatch>() != null) {
                if ((surfaceAngle > 85 && surfaceAngle < 95) || (surfaceAngle > 265 && surfaceAngle < 275)) {
                    isHorizontal = false;
                }
            }
            if (isHorizontal) {
                float surfaceTopEdge    = surface.collider.bounds.max.y;
                float yCoord            = _transform.position.y >= surfaceTopEdge ? surfaceTopEdge : surface.collider.bounds.min.y;
                return new Vector3(surface.collider.bounds.center.x, yCoord, 0);                
            }
            else {
                float xCoord            = _transform.position.x >= surface.collider.bounds.center.x ? surface.collider.bounds.max.x : surface.collider.bounds.min.x;
                return new Vector3(xCoord, surface.collider.bounds.center.y, 0);
            }
        }
        else if (!surface.collider.bounds.Contains(point)) {
            return surface.collider.ClosestPointOnBounds(point);
        }
        else {
            return point;
        }
    }

    /// <summary>
    /// Each frame, it casts from the current origin toward the fixed aim point for the current
    /// length. A hit counts only on the prepared surface itself, not on its children. Otherwise,
    /// the rope grows by _ropeShootSpeed·deltaTime until it passes the maximum.
    /// </summary>
    private IEnumerator ShootRopeAt(GameObject surface, Vector3 point) {
        if (!_canShoot) {
            yield break;
        }
        // Cleared so that TryReleaseRopeOnTap cannot match while the rope is in flight.
        _currentStickableSurface = null;

        point               = DecideActualAttachPoint(surface, point);
        Vector3     direction   = point - GetRopeOriginPoint();
        _lineRenderer.enabled   = true;

        _ropeLength     = _minimumRopeLength;
        _ropeState      = RopeState.Shooting;

        bool ropeHit                    = false;
        GameObject hitObject            = null;
        Hatch hatch                     = null;
        ClockSmallHand clockSmallHand   = null;
        Vector3 hitPoint                = Vector3.zero;

        _lineRenderer.SetVertexCount(2);
        
        plunger.parent = null;
        plunger.LookAt(point);
        plunger.gameObject.SetActive(true);
        
        while(!ropeHit && _ropeLength <= _maximumRopeLength)
        {
            var centerPoint = GetRopeOriginPoint();
            direction       = point - GetRopeOriginPoint();

            Ray ray = new Ray(GetRopeOriginPoint(), direction);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, _ropeLength, _stickLayers.value) && hit.distance <= _ropeLength && hit.collider.gameObject.Equals(surface)) {
                SetPlungerRotation(Mathf.Rad2Deg * Mathf.Atan2(-hit.normal.y, -hit.normal.x));
                plunger.position = hit.point;
                hatch = hit.collider.GetComponent<Hatch>();
                if (hatch == null && hit.collider.transform.parent != null) {
                    hatch = hit.collider.transform.parent.GetComponent<Hatch>();
                }
                clockSmallHand      = hit.collider.GetComponent<ClockSmallHand>();
                ropeHit             = true;
                // The pivot sits 0.15·1.2 = 0.18 units off the surface, along the hit normal.
                hitPoint            = hit.point + hit.normal * 0.15f * 1.2f;
                hitObject           = hit.collider.gameObject;
                
                PlayerEvents.Instance.GunHitObject(hitObject);
                
                break;
            }

            _ropeLength += Time.deltaTime * _ropeShootSpeed;

            _lineRenderer.SetPosition(0, centerPoint);
            _lineRenderer.SetPosition(1, centerPoint + direction.normalized * _ropeLength);

            plunger.position = centerPoint + direction.normalized * _ropeLength;

            yield return null;
        }

        plunger.gameObject.SetActive(true);

        if (ropeHit) {
            _currentStickableSurface        = surface;
            PlayerEvents.Instance.GunHit();
            
            // Start time, read back by ReleaseRope.
            tempSwingingDuration = Time.time;
            if (hatch != null) {
                // Same pull-side test as in PrepareShot, using the direction from the final frame.
                // The wrong side counts as a miss and retracts.
                bool shotFromPullingSide = Mathf.DeltaAngle(hatch.transform.rotation.eulerAngles.z, Mathf.Rad2Deg * NormalizeAngle(Mathf.Atan2(direction.y, direction.x))) > 0;
                if (shotFromPullingSide) {
                    AttachRopeToHatch(hatch, FromVector3(hitPoint));
                }
                else {
                    ropeHit = false;
                }
            }
            else if (clockSmallHand != null) {
                AttachRopeToClockSmallHand(clockSmallHand, FromVector3(hitPoint));
            }
            else {
                ActivateSwingingRope(FromVector3(hitPoint));
            }
            _target.Disappear();
        }
        
        if (!ropeHit) {
            StartCoroutine(RetractRopeAndDisappear());
            PlayerEvents.Instance.MissHit();
        }    
    }

    private void SetPlungerRotation(float angle) {
        // Maps the 2D hit angle to the plunger's 3D orientation. It is flipped around Y for the
        // left half so the model stays upright. Atan2's -180 to 0 is taken as 180 to 360 first.
        angle = Mathf.Repeat(angle, 360);
        // For example, 135° becomes (315, 270, 0) and 45° becomes (315, 90, 0).
        Vector3 eulerAngle = angle > 90 && angle < 270 ? new Vector3(angle + 180, 270, 0) : new Vector3(360 - angle, 90, 0);
        plunger.eulerAngles = eulerAngle;
    }

    /// <summary>
    /// Shrinks the rope toward the plunger each frame until it drops below the minimum length. If
    /// another shot was prepared meanwhile, it raises the ShootGun event that PrepareShot held
    /// back.
    /// </summary>
    private IEnumerator RetractRopeAndDisappear() {
        _ropeState = RopeState.Retracting;
        while (_ropeLength >= _minimumRopeLength) {
            var centerPoint = GetRopeOriginPoint();
            var direction   = (plunger.position - GetRopeOriginPoint());
            _ropeLength -= Time.deltaTime * _ropeShootSpeed;

            _lineRenderer.SetPosition(0, centerPoint);
            _lineRenderer.SetPosition(1, centerPoint + direction.normalized * _ropeLength);

            plunger.position = centerPoint + direction.normalized * _ropeLength;

            yield return null;
        }

        _lineRenderer.enabled = false;
        DeactivateRope();
        PlayerEvents.Instance.DeactivateRope();
        _target.Disappear();

        if (_preparedSurface != null) {
            PlayerEvents.Instance.ShootGun();
        }

        _ropeState = RopeState.Unused;
    }

    /// <summary>
    /// When grounded, it moves the player toward the anchor first, so the rope length is measured
    /// from the moved position. With the anchor straight above, the player rises by 0.5.
    /// </summary>
    private void ActivateSwingingRope(Vector2 ropeStartPoint) {
        _ropeState = RopeState.Swinging;

        if (GroundChecker.GroundCheckPlayer.IsGrounded) {
            Vector3 jumpVector  = (FromVector2(ropeStartPoint) - _transform.position).normalized;
            _transform.position += jumpVector * _jumpBeforeSwing;
        }

        AttachRope(ropeStartPoint, FromVector3(GetRopeOriginPoint()));
    }

    /// <summary>
    /// The small lift is applied before attaching, so the rope length is measured from the lifted
    /// origin.
    /// </summary>
    private void AttachRopeToHatch(Hatch hatch, Vector2 hitPoint) {
        _ropeState = RopeState.OnHatch;
        _hatch = hatch;

        GetEndOfRopeTransform().position += Vector3.up * 0.1f;
        AttachRope(hitPoint, FromVector3(GetRopeOriginPoint()));
    }

    private void AttachRopeToClockSmallHand(ClockSmallHand hand, Vector2 hitPoint) {
        _ropeState = RopeState.OnClockSmallHand;
        _clockSmallHand = hand;

        GetEndOfRopeTransform().position += Vector3.up * 0.1f;
        AttachRope(hitPoint, FromVector3(GetRopeOriginPoint()));
    }

    /// <summary>
    /// Clears old wraps and clamps the length, so a player 0.5 from the anchor is placed 1 away at
    /// the minimum. The rigidbody velocity is projected onto the tangent to keep momentum. With the
    /// anchor at (0,0), the player at (-3,0) and falling at (0,-5), the tangent is (0,-1) and ω =
    /// 5/3.
    /// </summary>
    private void AttachRope(Vector2 ropeAttachPoint, Vector2 ropeEndPoint) {
        _lineRenderer.enabled       = true;
        _canSwipe                   = true;

        _rigidbodyPosition          = UNKNOWN_VECTOR3;

        _lockedRopeSegments.Clear();
        _ropeStartPoint             = ropeAttachPoint;
        _ropeLength                 = Mathf.Clamp(Vector2.Distance(ropeAttachPoint, ropeEndPoint), _minimumRopeLength, _maximumRopeLength);

        Vector2 ropeVector          = ropeEndPoint - _ropeStartPoint;
        _ropeAngle                  = Mathf.Atan2(ropeVector.y, ropeVector.x);
        var     velocity            = FromVector3(GetEndOfRopeRigidBody().velocity);     
        

        Vector2 tangent             = GetTangentForAngle(_ropeAngle);
        ChangeRopeVelocity(Vector2.Dot(velocity, tangent) / _ropeLength);

        _ropeEndPoint = FromVector2(CalculateRopeEndPoint());

        UpdateLineRenderer();

        _ropeCylinder.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each step, in order: restore the pinned position, zero the velocity, apply the reel, step
    /// the pendulum, unwrap, move the player, redraw, place the cylinder, update the swipe gate and
    /// record the position.
    /// </summary>
    private void FixedUpdate() {
        if (_releasedHatchRecently) {
            return;
        }
        if (_ropeState == RopeState.Swinging || _ropeState == RopeState.OnHatch || _ropeState == RopeState.OnClockSmallHand) {
            if (_rigidbodyPosition != UNKNOWN_VECTOR3) {
                if (_debug) {
                    var diff = GetEndOfRopeTransform().position - _rigidbodyPosition;
                    Debug.Log ("Changed rigidbody position: ( " + diff.x + ", " + diff.y + ", " + diff.z + ")");
                }
                GetEndOfRopeRigidBody().position = _rigidbodyPosition;
            }

            // Zeroed so that only the rope, through MovePosition, moves the player while the rope
            // is attached.
            GetEndOfRopeRigidBody().velocity    = Vector3.zero;
            _hasUnbrokenRopeInThisFixedUpdate   = false;

            if (_tryReel != 0) {
                // Reeling in on a hatch opens it and releases. Reeling in on a clock hand pulls it
                // along the pivot-to-end vector and releases. Reeling out in these states is
                // discarded.
                if (_ropeState == RopeState.OnHatch && _tryReel < 0) {
                    _hatch.Open();
                    ReleaseHatchRope();
                }
                else if (_ropeState == RopeState.OnClockSmallHand && _tryReel < 0) {
                    //Pull the hands
                    _clockSmallHand.Pull(_ropeEndPoint - _ropeStartPoint);
                    ReleaseSwingingRope();
                }
                else if (_ropeState == RopeState.Swinging) {
                    TryReel(_tryReel);
                }
                _tryReel = 0;
                // A hatch or clock hand release ends the swing for this step too.
                if (!IsInUse) {
                    return;
                }
            }

            PhysicsSwingingRopeUpdate();


            // Loops so that several wraps can come undone in one step.
            while (CanUnbreakLastRopeSegment()) {
                _hasUnbrokenRopeInThisFixedUpdate = true;
                UnbreakLastRopeSegment();
            }

            _ropeEndPoint   = FromVector2(CalculateRopeEndPoint());
            MoveCharacter(_ropeEndPoint);
            UpdateLineRenderer();
            SetCylinderPosition(_ropeStartPoint, _ropeEndPoint);

            UpdateSwipeAbility();

            // Saved for the pin at the start of the next step.
            _rigidbodyPosition = GetEndOfRopeTransform().position;
        }
    }

    /// <summary>
    /// The sweep tests the rope vector scaled by the delta, but the length changes by the delta
    /// alone. Hanging down with L 3 and a delta of -0.3, it tests a move of (0,0.9) and shortens
    /// the rope to 2.7.
    /// </summary>
    private void TryReel(float ropelengthDelta) {
        if (_releasedHatchRecently) {
            return;
        }

        if (_debug) Debug.Log(Time.time + "Try reel " + ropelengthDelta);

        Vector2 moveVector = CalculateCirclePoint(Vector2.zero, _ropeAngle, _ropeLength) * ropelengthDelta;
        bool    success = false;
        if (CanMoveRopeEndBy(moveVector) && CanAddToRopeLength(ropelengthDelta)) {
            // The active length is clamped to the minimum, with wraps too, so it never reaches
            // zero.
            if (_ropeLength + ropelengthDelta < _minimumRopeLength) {
                ChangeRopeLength(_minimumRopeLength);
                success = true;
            }
            else {
                if (_debug) Debug.Log(Time.time + "Reeled directly");
                ChangeRopeLength(_ropeLength + ropelengthDelta);
                success = true;
            }
        }
        else if (ropelengthDelta < 0) {
            // If reeling in is blocked, it tries to slide the end by |delta| along a single axis,
            // trying up, down, right and left in that order. A rope hanging down with a delta of
            // -0.3 tries (0,0.3).
            if (moveVector.y > 0 && TryMoveRopeEndPointBy(-Vector2.up * ropelengthDelta)) {
                success = true;
            }
            else if (moveVector.y < 0 && TryMoveRopeEndPointBy(Vector2.up * ropelengthDelta)) {
                success = true;
            }
            else if (moveVector.x >= 0 && TryMoveRopeEndPointBy(-Vector2.right * ropelengthDelta)) {
                success = true;
            }
            else if (moveVector.x <= 0 && TryMoveRopeEndPointBy(Vector2.right * ropelengthDelta)) {
                success = true;
            }
        }

        // A delta of zero never reaches this point, because FixedUpdate calls TryReel only when
        // the pending amount is nonzero.
        if (success && ropelengthDelta > 0) {
            PlayerEvents.Instance.ReelPlayerOut();
        }
        else if (success && ropelengthDelta < 0) {
            PlayerEvents.Instance.ReelPlayerIn();
        }
    }

    /// <summary>
    /// Settles when |ω| &lt; 0.2 and the end is within about 2.6° of straight down (sin ≤ -0.999).
    /// It then snaps to -pi/2 and stops.
    /// </summary>
    private void PhysicsSwingingRopeUpdate() {
        Vector2 ropeEndPoint    = CalculateRopeEndPoint();

        bool isNearlyStill  = Mathf.Abs(_ropeAngularVelocity) < 0.2f;
        bool isNearlyBottom = ((ropeEndPoint.y - _ropeStartPoint.y) / _ropeLength) <= -0.999f;
        if (isNearlyStill && isNearlyBottom) {
            PlayerEvents.Instance.SwingingStop();
            ResetRopeVelocity();
            _ropeAngle          = -Mathf.PI / 2;
            _canSwipe           = true;
            return;
        }

        // Despite its name, this holds the new angular velocity. The gravity term uses the
        // _ropeEndPoint cached from the previous step.
        float   acceleration    = _ropeAngularVelocity;
        var     dif             = _ropeEndPoint - _ropeStartPoint;
        // With gravity (0,-9.81), an end at dif (3,0), L 3 and _swingSpeed 2, this adds
        // 3·-9.81·2/3/200 ≈ -0.098, which turns the rope clockwise toward the bottom.
        acceleration            += ((dif.x * Physics.gravity.y) + (dif.y * Physics.gravity.x)) * _swingSpeed / _ropeLength / 200;
        acceleration            *= _slowdownFactor;

        float   angleChange     = acceleration * Time.fixedDeltaTime;
        
        // If the swept arc is blocked, the angle stays where it is and the swing bounces back.
        if (CanMoveRopeEndByAngle(angleChange)) {
            if (_debug) Debug.Log (Time.time.ToString("0.0000") + " ****** Can move by angle " + angleChange + ", oldAngle: " + _ropeAngle + ", oldVel: " + _ropeAngularVelocity + ", newVel: " + acceleration + ", len: " + _ropeLength + ", total: " + FullRopeLength);
            var     newAngle        = _ropeAngle + angleChange;

            // A sign change means the swing reversed at its peak.
            if (Mathf.Sign(_ropeAngularVelocity) != Mathf.Sign(acceleration)) {
                PlayerEvents.Instance.SwingingStart(acceleration);
            }

            ChangeRopeVelocity(acceleration);
            _ropeAngle          = newAngle;
            PlayerEvents.Instance.Swinging(_ropeAngularVelocity, CalculateCirclePoint(Vector2.zero,_ropeAngle, _ropeLength));
        } 
        else {
            if (_debug) Debug.Log (Time.time.ToString("0.0000") + " ** Can not move by angle " + angleChange + ", oldAngle: " + _ropeAngle + ", oldVel: " + _ropeAngularVelocity + ", newVel: " + acceleration + ", len: " + _ropeLength + ", total: " + FullRopeLength);
            BounceBack();
        }
    }

    /// <summary>
    /// While swiping is allowed, it tracks the swing direction. After a right swipe makes ω
    /// positive, swiping stays off until ω turns negative.
    /// </summary>
    private void UpdateSwipeAbility() {
        float sign = Mathf.Sign(_ropeAngularVelocity);
        if (_canSwipe) {
            _currentSwingDirectionSign = sign;
            return;
        }
        
        if (Mathf.Approximately(sign, 0) || _currentSwingDirectionSign != sign) {
            _currentSwingDirectionSign    = sign;
            _canSwipe               = true;
        }
    }

    /// <summary>
    /// Keyboard controls for debugging only. Holding up or down adds ±0.04 to _tryReel each frame
    /// until FixedUpdate consumes it, and the arrows add swipe velocity without checking _canSwipe.
    /// </summary>
    private void Update()
    {
        if (_debug && _ropeState == RopeState.Swinging) {
            if (Input.GetKey(KeyCode.UpArrow))
            {
                _tryReel -= 0.04f;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                _tryReel += 0.04f;
            }
            
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
               AddRopeVelocity(-_swipeSpeed / Mathf.Sqrt(_ropeLength));
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
               AddRopeVelocity(_swipeSpeed / Mathf.Sqrt(_ropeLength));
            }

            for (int i = 0; i < _lockedRopeSegments.Count; i++) {
                Util.Debug.Persistent("Segment " + i, _lockedRopeSegments[i]);
            }

            Util.Draw.Arrow(GetRopeOriginPoint(), GetRopeOriginPoint() + FromVector2(GetReleaseVelocity()));
        }
        
    }
}
