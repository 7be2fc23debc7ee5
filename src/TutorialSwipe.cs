/*
 * Runs a swipe tutorial that starts when the gun hits this object. Update shows the arrow a single
 * time. After that, each frame keeps swipe recognition on and the completion handler attached. A
 * rightward swipe marks the tutorial complete. Update then stops recognition, hides the arrow,
 * re-allows shooting, left swipes and letting go, and disables interaction and itself.
 */
using UnityEngine;

public class TutorialSwipe : PlayerInteractionDistance 
{
    private const string TUTORIAL_CHILD_NAME = "Tutorial Arrow (swiping)";

    private MeshRenderer render;
    private TrailRenderer trail;
    private TutorialTrail trailScript;

    private bool _startSwipeTutorial;

    private bool _firstTimeSwipe;

    public bool swipeTutorialComplete;

    private bool _enabled = true;

    private void Awake()
    {
        // Awake expects a child named TUTORIAL_CHILD_NAME holding a MeshRenderer.
        render = transform.FindChild(TUTORIAL_CHILD_NAME).GetComponent<MeshRenderer>();
        trail = transform.FindChild(TUTORIAL_CHILD_NAME).GetComponentInChildren<TrailRenderer>();
        trailScript = transform.FindChild(TUTORIAL_CHILD_NAME).GetComponentInChildren<TutorialTrail>();
    }

    private void OnEnable()
    {
        // OnDisable removes this subscription.
        PlayerEvents.Instance.OnGunHitObject += HandleOnGunHitObject;
    }

    private void OnDisable()
    {
        if (PlayerEvents.Instance != null)
        {
            PlayerEvents.Instance.OnGunHitObject -= HandleOnGunHitObject;
        }
    }

    private void HandleOnGunHitObject(GameObject obj)
    {
        if (obj == transform.gameObject)
        {
            _startSwipeTutorial = true;
        }
    }

    private void Start () 
    {
	}

    public override bool CanInteract()
    {
        return _enabled && Vector3.Distance(Character.Instance.transform.position, transform.position) <= distance;
    }

    void Update () 
    {
        if (_startSwipeTutorial && !_firstTimeSwipe)
        {
            _firstTimeSwipe = true;
            render.enabled = true;
            trail.enabled = true;
            trailScript.enabled = true;

            // Clearing the start flag while _firstTimeSwipe stays set means a later gun hit cannot
            // rerun this setup.
            _startSwipeTutorial = false;
        }

        // Runs every frame once the swipe arrow shows; the handler is taken off before it is
        // added, so it is subscribed only once and the removal below takes it off.
        if (_firstTimeSwipe)
        {
            SwipeGesture.Instance.StartRecognizingGesture();
            SwipeGesture.Instance.OnSwipeGestureComplete -= HandleOnSwipeGestureComplete;
            SwipeGesture.Instance.OnSwipeGestureComplete += HandleOnSwipeGestureComplete;
        }

        if (swipeTutorialComplete)
        {
            // The handler is removed before recognition stops, so no late swipe sets completion
            // again.
            SwipeGesture.Instance.OnSwipeGestureComplete -= HandleOnSwipeGestureComplete;
            SwipeGesture.Instance.StopRecognizingGesture();
            render.enabled = false;
            trail.enabled = false;
            trailScript.enabled = false;
            Character.Instance.Rope.CanShoot = true;
            Character.Instance.Rope.CanSwipeLeft = true;
            Character.Instance.Rope.CanLetGo = true;
            // Disabling runs OnDisable, which drops the gun-hit subscription.
            enabled = false;
            _enabled = false;
        }
	}

    private void HandleOnSwipeGestureComplete(SwipeGesture.Direction simpleDirection, Vector2 endScreenPosition, Vector3 endWorldPosition, float absoluteAngle, float angleRelativeToDirection)
    {
        // Only a rightward swipe counts; the other parameters are ignored.
        if (simpleDirection == SwipeGesture.Direction.Right)
        {
            swipeTutorialComplete = true;
        }
    }
}
