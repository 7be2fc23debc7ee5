/*
 * Runs the mirror-rotation tutorial in stages checked each frame. When the tutorial light switch
 * first turns on, the RotatableMirror's distance is set to distanceFeedback. Once the player then
 * comes within distanceActivate, TutorialMirror, the swipe trail and the reel visuals are enabled
 * a single time. Puzzle completion hides them all, sets the mirror's distance to 0.01 and disables
 * this component. The rotate-mirror event handlers are subscribed but have empty bodies.
 */
using UnityEngine;

public class TutorialRotateMirror : MonoBehaviour 
{
    [SerializeField]
    private MeshRenderer _swipeRender;
    [SerializeField]
    private MeshRenderer _reelRender;
    [SerializeField]
    private TrailRenderer _swipeTrail;
    [SerializeField]
    private TrailRenderer _reelTrail;
    [SerializeField]
    private TutorialMirror _mirrorScript;
    [SerializeField]
    private PuzzleComplete _puzzle;
    [SerializeField]
    private LightSwitch _tutorialSwitch;

    /// <summary>
    /// RotatableMirror on this same object; its distance field is written directly.
    /// </summary>
    private RotatableMirror _rotateMirrorScript;

    private bool _startRotateTutorial;

    private bool _firstTimeRotate;

    private bool _on;

    public bool rotateTutorialComplete;

    public float distanceFeedback = 5f;
    public float distanceActivate = 5f;

    private void Awake()
    {
        _rotateMirrorScript = GetComponent<RotatableMirror>();
    }

    private void OnEnable()
    {
        if (PlayerEvents.Instance != null)
        {
            PlayerEvents.Instance.OnRotateMirrorStart += HandleOnRotateMirrorStart;
            PlayerEvents.Instance.OnRotateMirrorEnd += HandleOnRotateMirrorEnd;
        }
    }

    private void HandleOnRotateMirrorEnd()
    {
    }

    private void HandleOnRotateMirrorStart()
    {
    }

    private void OnDisable()
    {
        if (PlayerEvents.Instance != null)
        {
            PlayerEvents.Instance.OnRotateMirrorStart -= HandleOnRotateMirrorStart;
            PlayerEvents.Instance.OnRotateMirrorEnd -= HandleOnRotateMirrorEnd;
        }
    }
	
	
	void Start () 
    {
	}
	
	
	void Update () 
    {
        // _on latches, so the distance is set once even if the switch turns off later.
        if (!_on && _tutorialSwitch.on)
        {
            _on = true;
            _rotateMirrorScript.distance = distanceFeedback;
        }

        // The comparison is strict; with the default 5, a player exactly 5 units away does not
        // start it.
        if (_on && (Vector3.Distance(_rotateMirrorScript.transform.position, Character.Instance.transform.position) < distanceActivate))
        {
            _startRotateTutorial = true;
        }
        

        // _firstTimeRotate keeps these enables to a single run.
        if (_startRotateTutorial && !_firstTimeRotate)
        {
            _firstTimeRotate = true;
            _mirrorScript.enabled = true;
            _swipeTrail.enabled = true;
            _reelRender.enabled = true;
            _reelTrail.enabled = true;
        }

        if (_puzzle.completed)
        {
            rotateTutorialComplete = true;
        }

        if (rotateTutorialComplete)
        {
            _mirrorScript.enabled = false;
            _swipeRender.enabled = false;
            _swipeTrail.enabled = false;
            _reelRender.enabled = false;
            _reelTrail.enabled = false;
            // Disabling runs OnDisable, which removes the rotate-mirror subscriptions.
            enabled = false;
            _rotateMirrorScript.distance = 0.01f;
        }
    }
}
