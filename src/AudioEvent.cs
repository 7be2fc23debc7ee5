using UnityEngine;

/// <summary>
/// A sound set up in the inspector; AudioManager hands it a pooled source to play on.
/// </summary>
[System.Serializable]
public class AudioEvent
{
	public AudioClip[] clips;
	public float volume = 1;
	public float pitch = 1;
	public bool loop;

	[HideInInspector]
	public AudioSource currentSource;

	public void Play (AudioSource source)
	{
		// A null source means the pool is full: nothing plays.
		if (source == null)
			return;

		source.clip = clips[Random.Range(0, clips.Length)];
		source.volume = volume;
		source.pitch = pitch;
		source.loop = loop;
		AudioManager.ChangeEventSource(this, source);
		source.Play();
	}

	public void Play (AudioSource source, Vector3 position)
	{
		if (source == null)
			return;

		source.transform.position = position;
		Play(source);
	}

	public void Play (AudioSource source, Transform parent)
	{
		if (source == null)
			return;

		source.transform.parent = parent;
		source.transform.position = parent.position;
		Play(source);
	}

	public void Stop ()
	{
		if (currentSource != null)
			currentSource.Stop();
	}
}
