/*
 * Gun hits drive a plunge tutorial that highlights the next bookshelf. Hitting this object starts
 * the tutorial. Update then keeps the next bookshelf's SwitchTexture enabled. Hitting that
 * bookshelf turns the texture off and ends this object's interaction.
 */
using UnityEngine;

public class TutorialPlunge : PlayerInteractionDistance 
{
    [SerializeField]
    private GameObject _nextBookshelf;

    private SwitchTexture _switchTexture;
    private bool _startPlungeTutorial;
    private bool _enabled = true;

    private void Awake()
    {
     
    }

    private void OnEnable()
    {
        // If PlayerEvents has no instance at enable time, no hits are received.
        if (PlayerEvents.Instance)
        {
            PlayerEvents.Instance.OnGunHitObject += HandleOnGunHitObject;
        }
    }

    private void OnDisable()
    {
        if (PlayerEvents.Instance)
        {
            PlayerEvents.Instance.OnGunHitObject -= HandleOnGunHitObject;
        }
    }

    private void HandleOnGunHitObject(GameObject obj)
    {
        if (obj == transform.gameObject)
        {
            _startPlungeTutorial = true;
        }

        // _nextBookshelf must be assigned, or every gun hit throws here.
        if (obj == _nextBookshelf.gameObject)
        {
            _switchTexture.enabled = false;
            _enabled = false;
        }
    }

	void Start () 
    {
        _switchTexture = _nextBookshelf.GetComponent<SwitchTexture>();

        // Keeps the bookshelf's blend effect off until the plunge tutorial starts.
        _switchTexture.enabled = false;
	}

    public override bool CanInteract()
    {
        return _enabled && Vector3.Distance(Character.Instance.transform.position, transform.position) <= distance;
    }

    void Update () 
    {
        // Kept on after the start until hitting the next bookshelf clears _enabled.
        if (_startPlungeTutorial && _enabled)
        {
            _switchTexture.enabled = true;
        }
	}
}
