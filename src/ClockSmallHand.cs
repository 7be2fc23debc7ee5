/*
 * Turns a clock hand in fixed steps about the z axis and copies its rotation onto other
 * transforms. State n maps to 90 − n·180/_states degrees, so 2·_states steps make a full turn.
 * Each move is a coroutine that eases between two state angles over _turnTime. Start makes one
 * step back, and Pull picks the step direction from a drag vector.
 */
using UnityEngine;
using System.Collections;

public class ClockSmallHand : MonoBehaviour
{
	[SerializeField]
	private int _states = 7;

	[SerializeField]
	private float _turnTime = 1f;

	[SerializeField]
	private Transform[] _rotatingObjects;
	
	private int _currentState;
	private Transform _transform;

	void Awake ()
	{
		_transform = transform;
		_transform.rotation = Quaternion.Euler(0f, 0f, GetRotationForState(0));
	}

	void Start()
	{
		// Set clock on start
		StartCoroutine(MoveHandToNewState(-1));
	}

	IEnumerator MoveHandToNewState(int stateAdd)
	{
		float startAngle = GetRotationForState(_currentState);
		float endAngle = GetRotationForState(_currentState + stateAdd);
		
		float endTime = Time.time + _turnTime;
		// A full turn is 2 * _states steps. C# % keeps the sign, so stepping back from state 0
		// stores -1; the angle formula still handles negative states.
		_currentState = (_currentState + stateAdd) % (2 * _states);

		while (Time.time < endTime)
		{
			// Percentage completed
			float t = 1f - ((endTime - Time.time) / _turnTime);
			
			// LerpAngle takes the shorter way, so a step across the 0/360 boundary does not spin
			// the hand the long way round.
			float angle = Mathf.LerpAngle(startAngle, endAngle, t);
			transform.rotation = Quaternion.Euler(0f, 0f, angle);

			SetTimeOnObjects();
			
			yield return null;
		}
	}

	private void SetTimeOnObjects()
	{
		if (_rotatingObjects != null)
		{
			for (int i = 0; i < _rotatingObjects.Length; i++)
			{
				_rotatingObjects[i].rotation = transform.rotation;
			}
		}
	}

	private float GetRotationForState(int state)
	{
		// Example: with _states 7, state 1 gives 90 − 25.7 = 64.3 degrees and state −1 gives
		// 115.7.
		return (-(180f/_states) * state) + 90f;
	}
	
	public void Pull(Vector2 pullDirection)
	{
		// Angle of the drag, with up as 0: pulling straight up, (0,1), gives 90 − 90 = 0.
		float rotation = Mathf.Rad2Deg * Mathf.Atan2(pullDirection.y, pullDirection.x);
		rotation -= 90;
		
		// Default is clockwise
		int direction = Mathf.DeltaAngle(transform.rotation.eulerAngles.z, rotation) > 0 ? -1 : 1;
		
		StartCoroutine(MoveHandToNewState(direction));
	}
}
