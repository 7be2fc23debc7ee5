/*
 * Plays the ending when this object is tapped while the light switch is off. Touch input is
 * disabled for the whole sequence. The character walks to endStartPosition and waits until the
 * Animator reports the idle state. It then turns, its z lock is freed for the end animation, and
 * parents and screen fade out. Finally it starts the credits and restores touch, rotation, z lock
 * and the animation flag.
 */
using UnityEngine;
using System.Collections;

public class EndGame : Touchable {
	private CharacterMovement _characterMovement;
	private Animator _animator;
	private static int idleState;

	[SerializeField] private float _timeToDoor = 3.0f;
	[SerializeField] private float _timeAfterDoor = 3.0f;
    public Vector3 endStartPosition = new Vector3(2.5f,0.0f,0.0f);
	[SerializeField] private LightSwitchOnOff _lightSwitch;

	void Awake() {
		_characterMovement = Character.Instance.GetComponent<CharacterMovement>();
		_animator = Character.Instance.GetComponent<Animator>();
	}
	// Use this for initialization
	void Start () {
		// The hash is stored in a static field, so every instance shares the last value computed.
		idleState = Animator.StringToHash("Base Layer.Idle");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override bool OnTap (Vector3 touchPosition)
	{
		if (!_lightSwitch.on) {
			StartCoroutine (WalkTowardsDoor ());
			// Returning true reports that the tap was handled; taps with the light on are passed
			// on.
			return true;
		}
		return false;
	}

	IEnumerator WalkTowardsDoor() {
		TouchManager.Instance.enabled = false;
		_characterMovement.MoveToEndPoint(endStartPosition);

		// Waits one second first, so the idle check does not pass before the walk has begun.
		yield return new WaitForSeconds(1.0f);
		while(_animator.GetCurrentAnimatorStateInfo(0).nameHash != idleState) {
			Debug.Log ("Not in idle state...");
			yield return null;
		}

		Character.Instance.transform.rotation = Quaternion.LookRotation(Vector3.right+Vector3.forward);
		if(Character.Instance.GetComponent<SetZaxisToZero>())
			Character.Instance.GetComponent<SetZaxisToZero>().enabled = false;
		// Clears only the z-position freeze and keeps the other constraint flags; the reset at the
		// end replaces them all with rotation plus z freeze.
		Character.Instance.rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
		_animator.SetBool("endBool",true);
		yield return new WaitForSeconds(_timeToDoor);
		// The parent fade runs in parallel with the screen fade, and both take _timeAfterDoor
		// seconds.
		StartCoroutine(GetComponent<OutroParents>().FadeOutParents());
		Fade.Out(_timeAfterDoor);
		yield return new WaitForSeconds(_timeAfterDoor);
        _characterMovement.StopMovementOutro();
        CreditsScene.Instance.StartCredits();
        // The credits are started before touch input is turned back on.
        Character.Instance.GetComponent<Animator>().enabled = false;
		TouchManager.Instance.enabled = true;
		Character.Instance.transform.rotation = Quaternion.LookRotation(Vector3.right);
		if(Character.Instance.GetComponent<SetZaxisToZero>())
			Character.Instance.GetComponent<SetZaxisToZero>().enabled = true;
		Character.Instance.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		_animator.SetBool("endBool",false);
	}
}
