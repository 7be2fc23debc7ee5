/*
 * Runs a reeling tutorial that starts when the gun hits this object. Update then shows the arrow,
 * trail and rotation script once and limits the rope to reeling in and out. While started, a
 * tap-and-hold starts reeling recognition and listens for updates, and releasing stops both. When
 * the rope's active segment reaches _ropeLength or shorter, Update hides the visuals and restores
 * let-go, swiping and shooting. It then disables interaction and the component.
 */
using UnityEngine;

public class TutorialReel : PlayerInteractionDistance 
{
    private const string TUTORIAL_CHILD_NAME = "Tutorial Arrow (reeling)";
    private const string ROTATION_CHILD_NAME = "Rotating";

    private MeshRenderer render;
    private TrailRenderer trail;
    private TutorialRotate trailScript;

    [SerializeField]
    private float _ropeLength = 2f;

    private bool _startReelTutorial;

    private bool _firstTimeReel;

    public bool reelTutorialComplete;

    private bool _enabled = true;

    private void Awake()
    {
        // Awake expects a child named TUTORIAL_CHILD_NAME holding a MeshRenderer, with a
        // ROTATION_CHILD_NAME child holding the trail.
        render = transform.FindChild(TUTORIAL_CHILD_NAME).GetComponent<MeshRenderer>();
        trail = transform.FindChild(TUTORIAL_CHILD_NAME).FindChild(ROTATION_CHILD_NAME).GetComponentInChildren<TrailRenderer>();
        trailScript = transform.FindChild(TUTORIAL_CHILD_NAME).GetComponentInChildren<TutorialRotate>();
    }

    private void OnEnable()
    {
        // Subscriptions are skipped for any singleton missing at enable time.
        if (TouchManager.Instance != null)
        {
            TouchManager.Instance.OnTapAndHoldStart += HandleOnTapAndHoldStart;
            TouchManager.Instance.OnTapAndHoldEnd += HandleOnTapAndHoldEnd;
        }

        if (PlayerEvents.Instance != null)
        {
            PlayerEvents.Instance.OnGunHitObject += HandleOnGunHitObject;
        }
    }

    private void OnDisable()
    {
        if (TouchManager.Instance != null)
        {
            TouchManager.Instance.OnTapAndHoldStart -= HandleOnTapAndHoldStart;
            TouchManager.Instance.OnTapAndHoldEnd -= HandleOnTapAndHoldEnd;
        }

        if (PlayerEvents.Instance != null)
        {
            PlayerEvents.Instance.OnGunHitObject -= HandleOnGunHitObject;
        }
    }

    private void HandleOnGunHitObject(GameObject obj)
    {
        if (obj == transform.gameObject)
        {
            _startReelTutorial = true;
        }
    }

    private void HandleOnTapAndHoldStart(Vector3 worldPosition)
    {
        // Holds made before the gun hit are ignored.
        if (_startReelTutorial)
        {
            ReelingGesture.Instance.StartRecognizingGesture();
            ReelingGesture.Instance.OnReelingGestureUpdate += HandleOnReelingGestureUpdate;
        }
    }

    private void HandleOnReelingGestureUpdate(float delta)
    {
        // With the default 2, reeling until the segment is 2 or shorter completes the tutorial;
        // cleanup waits for the next Update.
        if (Character.Instance.Rope.ActiveRopeSegmentLength <= _ropeLength)
        {
            reelTutorialComplete = true;
        }
    }

    private void HandleOnTapAndHoldEnd(Vector3 worldPosition)
    {
        if (_startReelTutorial)
        {
            ReelingGesture.Instance.OnReelingGestureUpdate -= HandleOnReelingGestureUpdate;
            ReelingGesture.Instance.StopRecognizingGesture();
        }
    }
	
	void Start () 
    {
	}

    public override bool CanInteract()
    {
        return _enabled && Vector3.Distance(Character.Instance.transform.position, transform.position) <= distance;
    }

    void Update () 
    {
        // _firstTimeReel keeps this setup to a single run.
        if (_startReelTutorial && !_firstTimeReel)
        {
            _firstTimeReel = true;
            render.enabled = true;
            trail.enabled = true;
            trailScript.enabled = true;

            Character.Instance.Rope.CanLetGo = false;
            Character.Instance.Rope.CanSwipeLeft = false;
            Character.Instance.Rope.CanSwipeRight = false;
            Character.Instance.Rope.CanShoot = false;
            Character.Instance.Rope.CanReelIn = true;
            Character.Instance.Rope.CanReelOut = true;
        }

        if (reelTutorialComplete)
        {
            render.enabled = false;
            trail.enabled = false;
            trailScript.enabled = false;
            _enabled = false;
            // Disabling below runs OnDisable, which drops the hold-end subscription, so the
            // reeling handler is removed here as well.
            ReelingGesture.Instance.OnReelingGestureUpdate -= HandleOnReelingGestureUpdate;
            Character.Instance.Rope.CanLetGo = true;
            Character.Instance.Rope.CanSwipeLeft = true;
            Character.Instance.Rope.CanSwipeRight = true;
            Character.Instance.Rope.CanShoot = true;
            // Disabling runs OnDisable, which also drops the touch and gun subscriptions.
            enabled = false;
        }
	}
}
