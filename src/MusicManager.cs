using UnityEngine;

/// <summary>
/// Starts looping music at once at the configured volume; a fade of 0 swaps the track instantly.
/// </summary>
public class MusicManager : MonoBehaviour
{
	public AudioClip music;
	public float volume = 1;
	// Use this for initialization
	void Start ()
	{
		AudioManager.Instance.musicVolume = volume;
		AudioManager.PlayMusic(music, 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
