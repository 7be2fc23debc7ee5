/*
 * Plays the stick event whenever PlayerEvents raises OnGunHit; the handlers are added on enable
 * and removed on disable.
 */
using UnityEngine;

public class PlungerSounds : MonoBehaviour
{
	private PlayerEvents _playerEvents;
	
	public AudioEvent missObject;
	public AudioEvent stick;
	
	void OnEnable()
	{
		PlayerEvents.Instance.OnGunHit += HitObject;
		PlayerEvents.Instance.OnMissHit += NotHit;
	}

	void OnDisable()
	{
		// Unity's null check is true for a destroyed PlayerEvents, so in that case nothing is
		// unsubscribed.
		if (PlayerEvents.Instance != null)
		{
			PlayerEvents.Instance.OnGunHit -= HitObject;
			PlayerEvents.Instance.OnMissHit -= NotHit;
		}
	}
	
	public void HitObject()
	{
		AudioManager.Play(stick);
	}
	
	public void NotHit()
	{	
    }
}
