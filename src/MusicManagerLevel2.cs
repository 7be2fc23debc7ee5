/*
 * Plays music1 at musicVolume1 with no fade, waits its length, then crossfades to music2 over
 * delay seconds.
 */
using UnityEngine;
using System.Collections;

public class MusicManagerLevel2 : MonoBehaviour
{
	public AudioClip music1;
	public AudioClip music2;
	public float delay = 0.05f;
	public float musicVolume1 = 1;
	public float musicVolume2 = 1;
	// Use this for initialization
	void Start ()
	{	
		StartCoroutine(SwitchTrack());
	}

	void Update ()
	{
	}
	
	IEnumerator SwitchTrack()
	{
		// Set before PlayMusic, which reads musicVolume for the new source and for the fade level.
		AudioManager.Instance.musicVolume = musicVolume1;
		// A zero duration finishes the fade inside this call and clears fadingMusic, so the second
		// PlayMusic is not ignored.
		AudioManager.PlayMusic(music1, 0);
		yield return new WaitForSeconds(music1.length);
		AudioManager.PlayMusic(music2, delay);
		AudioManager.Instance.musicVolume = musicVolume2;
	}
}
