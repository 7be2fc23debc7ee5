/*
 * Plays jump, landing and footstep events at this object's position through AudioManager. After
 * jump and land, it switches the event's current source to linear rolloff between MinDis and
 * MaxDis.
 */
using UnityEngine;

public class FearEventAudio : MonoBehaviour
{
	public AudioEvent jump;
	public AudioEvent land;
	public AudioEvent footStep;

	public float MinDis = 1f;
	public float MaxDis = 4f;

	private void JumpSound()
	{
		AudioManager.Play(jump, transform.position);
		// These settings go on currentSource after Play, so they reach the source that Play left
		// on the event.
		jump.currentSource.rolloffMode = AudioRolloffMode.Linear;
		jump.currentSource.minDistance = MinDis;
		jump.currentSource.maxDistance = MaxDis;
	}
	
	private void Land()
	{
		AudioManager.Play(land, transform.position);
		land.currentSource.rolloffMode = AudioRolloffMode.Linear;
		land.currentSource.minDistance = MinDis;
		land.currentSource.maxDistance = MaxDis;
	}
	
	private void FootStep()
	{
		AudioManager.Play(footStep, transform.position);
	}
}
