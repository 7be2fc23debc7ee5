/*
 * Starts the parents' event when the scene begins. FadeOutParents lowers its current source from
 * the event's base volume by fadeOutSpeed every 0.1 s. Example: base 1 at speed 0.001 takes 1000
 * steps, about 100 s.
 */
using UnityEngine;
using System.Collections;

public class OutroParents : MonoBehaviour
{
	public AudioEvent parrantsAudio;
	public float fadeOutSpeed = 0.001f;
	// Use this for initialization
	void Start ()
	{
		AudioManager.Play(parrantsAudio);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public IEnumerator FadeOutParents()
	{
		float volume = parrantsAudio.volume;
		while (volume > 0f)
		{
			yield return new WaitForSeconds(0.1f);
			volume -= fadeOutSpeed;
			parrantsAudio.currentSource.volume = volume;
		}
		yield return null;
	}
}
