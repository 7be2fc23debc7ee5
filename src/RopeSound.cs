/*
 * Drives wind and creak loops from rope-swing events. Swinging does nothing while the player is
 * grounded. Otherwise it scales both loops by the absolute velocity and starts or stops them.
 * Jumping off or deactivating the rope stops them. Wind is toggled only when the swing direction
 * flips, using the sign kept from the previous call.
 */
using UnityEngine;
using GroundChecker;

public class RopeSound : MonoBehaviour 
{
	public AudioEvent windLoop;
	public AudioEvent creakLoop;
	
	/// <summary>
	/// Sign of the last velocity, −1 or 1 after the first call; starting at 0 makes the first call
	/// count as a direction change.
	/// </summary>
	private float _cahchedVelocity;

	private PlayerEvents _playerEvents;

	[SerializeField] private float _disableWindValue = 2f; 

	[SerializeField] private float _windMultiplier = 1;
	[SerializeField] private float _creakMultiplier = 1;

	private bool _windEnable = true;

	/// <summary>
	/// True means the creak loop is not playing and may start.
	/// </summary>
	private bool _first = true;
	void OnEnable()
	{
		_playerEvents = PlayerEvents.Instance;
		_playerEvents.OnSwinging += Swinging;
		_playerEvents.OnJumpOffRope += StopRopeSound;
		_playerEvents.OnDeactivateRope += StopRopeSound;
	}
	
	void OnDisable()
	{
		_playerEvents.OnSwinging -= Swinging;
		_playerEvents.OnJumpOffRope -= StopRopeSound;
		_playerEvents.OnDeactivateRope -= StopRopeSound;
	}

	void Awake () 
	{

	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

	public void Swinging (float velocity, Vector2 pointInCircle)
	{
		if (GroundCheckPlayer.IsGrounded){
			return;
		}
		// Example: a cached 1 with velocity −2 is a reversal. Near the bottom, with |x| below
		// _disableWindValue, the wind stops; farther out it resumes.
		if (_cahchedVelocity != Mathf.Sign(velocity) && Mathf.Abs(pointInCircle.x) < _disableWindValue && _windEnable)
		{
			windLoop.Stop();
			_windEnable = false;
		}
		else if (_cahchedVelocity != Mathf.Sign(velocity) && Mathf.Abs(pointInCircle.x) > _disableWindValue && _windEnable == false)
		{
			AudioManager.Play(windLoop);
			_windEnable = true;
		}

		if (_windEnable)
			AudioManager.ChangeVolume(_windMultiplier * Mathf.Abs(velocity), windLoop);

		AudioManager.ChangeVolume(_creakMultiplier * Mathf.Abs(velocity), creakLoop);
		
		// && binds tighter than ||, so the creak stops whenever the rope is not in use. It also
		// stops when it is playing and the rope is nearly still near the centre, with |velocity|
		// and |x| both under 0.3.
		if (!Character.Instance.Rope.IsInUse || !_first && velocity < 0.3f && velocity > -0.3f && ((pointInCircle.x > -0.3f && pointInCircle.x < 0.3f)))
		{
			creakLoop.Stop();
			_first = true;
		}
		else if(_first && Mathf.Abs(velocity) > 0.3f && (pointInCircle.x > 0.3f || pointInCircle.x < -0.3f))
		{
			AudioManager.Play(creakLoop);
			_first = false;
		}

		_cahchedVelocity = Mathf.Sign(velocity);
	}
	
	public void StopRopeSound()
	{
		// Resetting _first lets the creak start again on the next swing.
		_first = true;
		if (_windEnable)
			windLoop.Stop();
		creakLoop.Stop();
	}
}
