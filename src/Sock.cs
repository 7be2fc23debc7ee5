/*
 * Enemy sock that turns harmless while lit: a hit shows the plain sock and hides the evil sock and
 * its eye, and it reverts after about ten frames without a new hit. Hits arrive through the
 * ILightHit overrides and through polling LightSourceManager in Update. Kill shows the plain sock
 * for good and disables worm movement and animation.
 */
using UnityEngine;

public class Sock : ILightHit
{
    const int FRAMES_BEFORE_MAKING_UNHIT = 10;

    [SerializeField] Renderer _sock;
    [SerializeField] Renderer _evilSock;
    [SerializeField] GameObject _sockEye;

    Animator _sockAnimator;
    WormBehavior _wormBehavior;
    EvilSockAnimation _evilSockAnimation;
    
    bool _isDead;
    bool _isHit;
    int _framesBeforeLastHit;

    public AnimationCurve growCurve;
    public float bigSockScale = 10.0f;
    public float smallSockScale = 4.0f;
    private float _currentScale;

    Vector3 _originalColliderSize;
    Vector3 _originalColliderCenter;

    /// <summary>
    /// True whenever the plain sock is shown, including after Kill.
    /// </summary>
    public bool IsHit
    {
        get
        {
            if (_sock.gameObject.activeSelf)
                return true;
            else
                return false;
        }
    }

    public bool isVisible = true;

    void Awake()
    {
        _sock.gameObject.SetActive(false);
        _evilSock.transform.parent.gameObject.SetActive(true);

        _sockAnimator = GetComponent<Animator>();
        _wormBehavior = GetComponent<WormBehavior>();
        _evilSockAnimation = GetComponent<EvilSockAnimation>();

        _sockEye.gameObject.SetActive(true);

        // TheFear passes through the evil sock's collider.
        Physics.IgnoreCollision(_evilSock.collider, TheFear.Instance.collider);
    }

    void Start()
    {
        _currentScale = smallSockScale;
    }

    void Update()
    {
        if (_isDead) return;

        if(LightSourceManager.Instance.IsLightCone(_evilSock.gameObject))
        {
            _sockAnimator.enabled = false;
            SetIsHit(true);
        }

        // Example: a hit resets the counter to 0; it then rises to 11 over that frame and ten
        // more, and the next Update clears the hit unless light lands again.
        if (_isHit)
        {
            if (_framesBeforeLastHit > FRAMES_BEFORE_MAKING_UNHIT)
            {
                SetIsHit(false);
            }
            else
            {
                _framesBeforeLastHit++;
            }
        }
        else
        {
            // Animation resumes only once unhit; a cone hit stops it.
            _sockAnimator.enabled = true;
        }
    }

    void SetIsHit(bool newVal)
    {
        if(newVal)
        {
            _framesBeforeLastHit = 0;
        }

        // The counter reset happens even when already hit, so repeated light extends the lit state
        // while the early return skips the toggling.
        if (newVal == _isHit)
            return;

        _sock.gameObject.SetActive(newVal);
        _evilSock.transform.parent.gameObject.SetActive(!newVal);
        _sockEye.gameObject.SetActive(!newVal);

        _isHit = newVal;
    }

    public void Kill()
    {
        _sock.gameObject.SetActive(true);
        _evilSock.transform.parent.gameObject.SetActive(false);
        _sockEye.gameObject.SetActive(false);
        _wormBehavior.enabled = false;
        _evilSockAnimation.enabled = false;

        // Switching the object off and on runs OnDisable and OnEnable on its enabled components.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        // Stops Update, so light no longer toggles the sock.
        _isDead = true;
    }

    public override void HitByLightArea()
    {
        SetIsHit(true);
    }

    public override void HitByLight(LightSource source, RaycastHit hit, Vector3 direction)
    {
        SetIsHit(true);
    }
}
