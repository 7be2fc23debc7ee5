/*
 * Drives a character's walking, idling and jumping through its Animator. Update sets whether it
 * may walk from its horizontal distance to Character.Instance and the facing stored in
 * TheFear.Instance. MoveRoutine polls that flag every frame to switch between walking and idle.
 * JumpRoutine moves the transform along a quadratic Bezier curve. Move and MoveAfterRefuseAnim
 * stop every running coroutine first, which cancels a jump in progress. Rotate writes the facing
 * side back to TheFear.Instance, which Update then reads.
 */
using UnityEngine;
using System.Collections;

public class TheFearMovement : MonoBehaviour 
{
	public enum State
	{
		IDLE,
		WALKING,
		JUMPING
	}

	private const float JUMP_ANTICIPATION_TIME = 0.75f;

	/// <summary>
	/// These hashes are compared with the nameHash of layer 0's current state.
	/// </summary>
	private static int idleState = Animator.StringToHash("Base Layer.Idle");
	private static int walkState = Animator.StringToHash("Base Layer.Walking");

	private float _cachedRotationY;

	private Animator _animator;

	private bool _canMove = false;
	private bool _isJumping;
	private TriggerBehavior _jumpTrigger;

	public State state;

	[SerializeField]
	private float _fallingCurveOffset = 1.0f;

	private bool _scared = true;
	public bool Scared
	{
		get { return _scared; }
		set { _scared = value; }
	}

	void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	void Start()
	{
		state = State.IDLE;
		_cachedRotationY = transform.rotation.eulerAngles.y;
		// The int overload of Random.Range gives 5 to 9 seconds, and that interval is chosen once
		// and then kept.
		InvokeRepeating("PlayRandomIdleState", 10.0f, Random.Range(5, 10));
	}

	void Update()
	{
		float _step = transform.position.x;

		// The && pairs bind before the ||. When facing right, the character must be at least 2
		// units ahead to allow movement: with this at x=0 and the character at x=1.5, 1.5 < 2
		// blocks it.
		if(Character.Instance.transform.position.x - _step < 2
			&& TheFear.Instance.Side == TheFear.SideFacing.RIGHT
			|| Character.Instance.transform.position.x - _step > -2
			 && TheFear.Instance.Side == TheFear.SideFacing.LEFT)
		{
			_canMove = false;
		}
		else
		{
			_canMove = true;
		}
	}

	private void PlayRandomIdleState()
	{
		if(_animator.GetCurrentAnimatorStateInfo(0).nameHash == idleState)
		{
			state = State.IDLE;
			// Ints 0 to 2, so the scared trigger plays one time in three and the looking trigger
			// two times in three.
			int _rand = Random.Range(0, 3);

			if(_rand == 0)
			{
				_animator.SetTrigger("idleScaredTrigger");
			}
			else
			{
				_animator.SetTrigger("idleLookingTrigger");
			}
		}
	}

	IEnumerator JumpRoutine(Vector2 _startPoint, Vector2 _controlPoint, Vector2 _endPoint, TriggerBehavior trigger)
	{
		_isJumping = true;
		state = State.JUMPING;
		Rotate(_endPoint);
		if(_animator)
		{
			_animator.SetFloat("walkFloat", 0);
		}
		// Play anticipation jump animation.
		_animator.SetTrigger("jumpTrigger");
		yield return new WaitForSeconds(JUMP_ANTICIPATION_TIME);

		float DURATION_TIME = trigger.JumpDuration;
		float _bezierTime = 0;
		float _tempYPosition = _startPoint.y;
		bool _isTriggered = false;
		// Play jump animation.

		_bezierTime += Time.deltaTime;

		// If one frame already spans the whole duration, the time resets so the loop below still
		// runs.
		if(_bezierTime >= DURATION_TIME)
		{
			_bezierTime = 0;
		}

		while(_bezierTime < DURATION_TIME)
		{
			_bezierTime += Time.deltaTime;

			// This is the quadratic Bezier (1-t)²P0 + 2t(1-t)P1 + t²P2 with t = _bezierTime /
			// DURATION_TIME. At t = 0.5 that gives 0.25 start + 0.5 control + 0.25 end.
			float _curveX =  (DURATION_TIME - _bezierTime) 
				/ DURATION_TIME * (DURATION_TIME - _bezierTime) / DURATION_TIME * _startPoint.x 
				+ 2 * _bezierTime / DURATION_TIME 
				* (DURATION_TIME - _bezierTime) / DURATION_TIME * _controlPoint.x 
				+ _bezierTime / DURATION_TIME * _bezierTime / DURATION_TIME * _endPoint.x;
			
			float _curveY =  (DURATION_TIME - _bezierTime) 
				/ DURATION_TIME * (DURATION_TIME - _bezierTime) / DURATION_TIME * _startPoint.y
				+ 2 * _bezierTime / DURATION_TIME
				* (DURATION_TIME - _bezierTime) / DURATION_TIME * _controlPoint.y 
				+ _bezierTime / DURATION_TIME * _bezierTime / DURATION_TIME * _endPoint.y;

			transform.position = new Vector3(_curveX, _curveY, 0);

			// This fires once, on the first frame Y drops, and only on arcs whose control point is
			// more than _fallingCurveOffset above the landing point.
			if(_curveY < _tempYPosition && _controlPoint.y > _endPoint.y + _fallingCurveOffset && !_isTriggered)
			{
				_isTriggered = true;
				_animator.SetTrigger("fallTrigger");
			}

			_tempYPosition = _curveY;

			yield return null;
		}

		// Clearing the flag lets the same trigger start a jump again.
		trigger.isTriggered = false;

		if(_animator)
		{
			_animator.SetTrigger("landTrigger");
		}

		_isJumping = false;
		state = State.WALKING;
		_animator.SetFloat("walkFloat", Random.Range(0.1f, 1));
	}

	/// <summary>
	/// A target at the same x leaves both the rotation and the side unchanged.
	/// </summary>
	public void Rotate(Vector3 targetPosition)
	{
		float _step = transform.position.x - targetPosition.x;

		if(_step < 0)
		{
			transform.rotation = Quaternion.Euler(0, _cachedRotationY, 0);
			TheFear.Instance.Side = TheFear.SideFacing.RIGHT;
		}
		else if(_step > 0)
		{
			transform.rotation = Quaternion.Euler(0, _cachedRotationY + 180, 0);
			TheFear.Instance.Side = TheFear.SideFacing.LEFT;
		}
	}

	public void Jump(Vector2 _startPoint, Vector2 _controlPoint, Vector2 _endPoint, TriggerBehavior trigger)
	{
		_jumpTrigger = trigger;
		StartCoroutine(JumpRoutine(_startPoint, _controlPoint, _endPoint, trigger));
	}

	public void Move(bool move)
	{
		// This also ends any running JumpRoutine, which is why the jump flag and the trigger are
		// reset here by hand.
		StopAllCoroutines();
		_isJumping = false;
		if(_jumpTrigger) _jumpTrigger.isTriggered = false;
		StartCoroutine(MoveRoutine(move));
	}

	public void MoveAfterRefuseAnim()
	{
		StopAllCoroutines();
		_isJumping = false;
		if(_jumpTrigger) _jumpTrigger.isTriggered = false;
		_animator.Play(walkState);
		_animator.SetFloat("walkFloat", Random.Range(0.1f, 1));
	}

	IEnumerator MoveRoutine(bool move)
	{
		bool _cachedBool = false;

		while(true)
		{
			// _cachedBool limits walking to starting on the change from blocked to allowed.
			// Without it, walkFloat would be re-randomized every frame.
			if(_canMove && _cachedBool != _canMove
				&& !TheFear.Instance.Scared
				&& move
				&& !_isJumping)
			{
				state = State.WALKING;
				_cachedBool = _canMove;
				// Play walking animation.
				_animator.SetFloat("walkFloat", Random.Range(0.1f, 1));
			}
			else if(!move || !_canMove)
			{
				// Play idle animation.
				if(!_isJumping)
				{
					state = State.IDLE;
					_cachedBool = _canMove;
					_animator.SetFloat("walkFloat", 0);
				}
			}

			yield return null;
		}
	}
}
