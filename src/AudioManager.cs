/*
 * Keeps one scene-wide audio object that hands out pooled AudioSources for AudioEvents, crossfades
 * looping music and ambience tracks, and ducks volumes while events play. Other code reaches it
 * through the static Instance, which finds or creates the component; Awake must run first because
 * it builds the fade curve and both lists. Music and ambience each have one current source,
 * replaced when a CrossFade ends, and a flag that makes PlayMusic or PlayAmbient do nothing while
 * a fade runs. SetVolumes and the fade coroutines scale those sources and every event that
 * ChangeSourceOfEvent put in _events.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour 
{
	/// <summary>
	/// Pool that FindAvaliableSource grows up to MaxSources; an entry becomes null when its object
	/// is destroyed and is rebuilt in place.
	/// </summary>
	private System.Collections.Generic.List<AudioSource> _sources;
	/// <summary>
	/// Events scaled by SetVolumes, at most one per AudioSource, kept by ChangeSourceOfEvent.
	/// </summary>
	private System.Collections.Generic.List<AudioEvent> _events;

	/// <summary>
	/// Current music and ambience sources; a CrossFade destroys the old one and stores the new one.
	/// </summary>
	private AudioSource _music;
	private AudioSource _ambient;

	/// <summary>
	/// Set by PlayMusic or PlayAmbient and cleared when CrossFade ends; while true, new tracks are
	/// ignored.
	/// </summary>
	[HideInInspector]
	public bool fadingMusic = false;
	[HideInInspector]
	public bool fadingAmbience = false;

	[Range(0, 1)]
	public float MasterVolume = 1;
	[Range(0, 1)]
	public float musicVolume = 1;
	[Range(0, 1)]
	public float ambienceVolume = 1;

	/// <summary>
	/// Cap on pooled sources; once all of them are busy, FindAvaliableSource returns null.
	/// </summary>
	public int 		MaxSources = 32;

	/// <summary>
	/// Shared easing curve, rebuilt in every Awake: flat at 0 until 0.1, rising to 1 by 0.9, then
	/// flat, so each fade holds its start and end levels for a tenth of its time.
	/// </summary>
	public static AnimationCurve FadeCurve;

	private static AudioManager _instance;
	public static AudioManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
				
				if (_instance == null)
				{
					// Adding the component runs its Awake at once, which assigns _instance, so the
					// getter still returns the new object.
					new GameObject ("AudioManager", typeof(AudioManager));
				}
			}
			
			return _instance;
		}
	}

	private void Awake ()
	{
		InstantiateCurve();
		_sources = new System.Collections.Generic.List<AudioSource>();
		_instance = this;
		_events = new System.Collections.Generic.List<AudioEvent>();
	}

	private void InstantiateCurve()
	{
		FadeCurve = new AnimationCurve
		(
		    new Keyframe(0, 0),
		    new Keyframe(0.1f, 0),
		    new Keyframe(0.9f, 1),
		    new Keyframe(1, 1)
		);
	}
	
	/// <summary>
	/// Fades fadeIn up and fadeOut down over duration with the shared curve, scaled by musicVolume
	/// or ambienceVolume read once at the start. Example: with duration 2 s, at 1 s both sources
	/// get Evaluate(0.5) times level. With duration 0 the loop is skipped, fadeOut is destroyed at
	/// once and fadeIn keeps the volume its caller set.
	/// </summary>
	public IEnumerator CrossFade (AudioSource fadeIn, AudioSource fadeOut, float duration, bool isMusic)
	{
		if (fadeIn)
		{
			// A first track becomes current at once so ducking reaches it during its fade-in.
			if (isMusic && _music == null)
				_music = fadeIn;
			else if (!isMusic && _ambient == null)
				_ambient = fadeIn;
		}
		float time = 0;
		float level = isMusic ? musicVolume : ambienceVolume;
		while (time < duration)
		{
			if (fadeIn)
				fadeIn.volume = FadeCurve.Evaluate(time / duration) * level;
			if (fadeOut)
				fadeOut.volume = FadeCurve.Evaluate(1 - (time / duration)) * level;

			time += Time.deltaTime;
			yield return null;
		}
		// Destroying the whole GameObject removes the outgoing source, which PlayMusic or
		// PlayAmbient created on its own object.
		if (fadeOut)
			Destroy(fadeOut.gameObject);
		if (fadeIn)
		{
			if (isMusic)
				_music = fadeIn;
			else
				_ambient = fadeIn;
		}
		
		// The flag is cleared last, so the next PlayMusic or PlayAmbient starts only after the new
		// source is current.
		if (isMusic)
			fadingMusic = false;
		else
			fadingAmbience = false;
	}

	/// <summary>
	/// Returns the first idle pooled source and rebuilds destroyed entries on the way. If none is
	/// idle, it adds a new source while under MaxSources; otherwise it returns null. Example: 32
	/// playing sources with MaxSources 32 give null.
	/// </summary>
	private AudioSource FindAvaliableSource ()
	{
		for(int i = 0; i < _sources.Count; i++)
		{
			if (_sources[i] == null)
			{
				GameObject go = new GameObject("AudioSource " + i);
				_sources[i] = go.AddComponent<AudioSource>();
			}
			if(!_sources[i].isPlaying)
			{
				return _sources[i];
			}
		}
		if (_sources.Count < MaxSources)
		{
			GameObject go = new GameObject("AudioSource " + (_sources.Count), typeof(AudioSource));
			_sources.Add(go.audio);
			return _sources[_sources.Count - 1];
		}
		return null;
	}
	
	public static void Play (AudioEvent audio)
	{
		if (audio != null)
			audio.Play(Instance.FindAvaliableSource ());
	}
	
	public static void PlayOneShot(AudioEvent audio, Vector3 position)
	{
		Instance.CheckIfSoundIsPlaying(audio, position);
	}

	/// <summary>
	/// Plays audio at position only if no pooled source is currently playing any of its clips, so a
	/// one-shot does not overlap itself. audio must be non-null and have a clips array.
	/// </summary>
	public void CheckIfSoundIsPlaying (AudioEvent audio, Vector3 position)
	{
		bool play = true;
		for (int i = 0; i < _sources.Count; i++)
		{
			if (_sources[i] != null)
			{
				for (int j = 0; j < audio.clips.Length; j++){

					if (_sources[i].clip == audio.clips[j]){
						if (_sources[i].isPlaying){
							Debug.Log(" iam playing twice");
							play = false;
						}
					}
				}
			}
		}
		if (play)
		{
			audio.Play(Instance.FindAvaliableSource (), position);
		}
	}
	
	public static void Play (AudioEvent audio, Transform parent)
	{
		if (audio != null)
			audio.Play(Instance.FindAvaliableSource (), parent);
	}
	
	public static void Play (AudioEvent audio, Vector3 position)
	{
		if (audio != null)
			audio.Play(Instance.FindAvaliableSource (), position);
	}
	
	/// <summary>
	/// The new looping source starts at musicVolume, then CrossFade takes over its volume at once.
	/// Instance._music is the outgoing track and is null on the first call.
	/// </summary>
	public static void PlayMusic (AudioClip audio, float duration)
	{
		if(!Instance.fadingMusic)
		{
			Instance.fadingMusic = true;
			GameObject go = new GameObject("Music", typeof(AudioSource));
			go.audio.clip = audio;
			go.audio.loop = true;
			go.audio.volume = Instance.musicVolume;
			go.audio.Play();
			Instance.StartCoroutine(Instance.CrossFade(go.audio, Instance._music, duration, true));
		}
	}
	
	public static void PlayAmbient (AudioClip audio, float duration)
	{
		if(!Instance.fadingAmbience)
		{
			Instance.fadingAmbience = true;
			GameObject go = new GameObject("Ambience", typeof(AudioSource));
			go.audio.clip = audio;
			go.audio.loop = true;
			go.audio.volume = Instance.ambienceVolume;
			go.audio.Play();
			Instance.StartCoroutine(Instance.CrossFade(go.audio, Instance._ambient, duration, false));
		}
	}
	
	/// <summary>
	/// True only when source is one of the pooled sources and is playing; music and ambience
	/// sources are not pooled, so they give false.
	/// </summary>
	public static bool AlreadyPlaying(AudioSource source)
	{
		for (int i = 0; i < Instance._sources.Count; i++)
		{
			if (Instance._sources[i] == source && source.isPlaying)
				return true;
		}
		return false;
	}
	
	public static void ChangeEventSource(AudioEvent audio, AudioSource source)
	{
		Instance.ChangeSourceOfEvent(audio, source);
	}
	
	/// <summary>
	/// Replaces the event that already owns source, or appends audio, then records the source on
	/// audio so SetVolumes can scale it.
	/// </summary>
	public void ChangeSourceOfEvent(AudioEvent audio, AudioSource source)
	{
		bool add = true;
		for (int i = 0; i < _events.Count; i++)
		{
			if (_events[i].currentSource == source)
			{
				_events[i] = audio;
				add = false;
				break;
			}
		}
		if (add)
			_events.Add(audio);
		audio.currentSource = source;
	}
	
	public static void DuckVolume(float volume, float duration, bool music, bool ambience, params AudioEvent[] exceptions)
	{
		Instance.StartCoroutine(Instance.DuckDownVolume(volume, duration, music, ambience, exceptions));
	}

	public IEnumerator DuckDownVolume(float volume, float duration, bool music, bool ambience, params AudioEvent[] exceptions)
	{
		// The ducking fades down over 0.4 s, holds until 0.8 s before the end of duration, then
		// fades back to full over 0.8 s.
		yield return StartCoroutine(FadeOutVolume(volume, 0.4f, music, ambience, exceptions));
		float time = 0.4f;

		while (time < duration - 0.8f)
		{
			// A lerp between equal ends keeps the ducked level. It is reapplied every frame, so
			// events registered in the meantime are lowered too.
			SetVolumes(Mathf.Lerp(volume, volume, FadeCurve.Evaluate(time / duration)), music, ambience, exceptions);
			time += Time.deltaTime;
			yield return null;
		}

		// This coroutine is started rather than awaited, so the outer coroutine ends while the 0.8
		// s rise to 1 runs on its own.
		StartCoroutine(FadeInVolume(volume, 0.8f, music, ambience, exceptions));
		yield return null;
	}

	/// <summary>
	/// Raises the level from volume to 1 along the curve; FadeOutVolume mirrors it, going from 1
	/// down to volume.
	/// </summary>
	public IEnumerator FadeInVolume(float volume, float duration, bool music, bool ambience, params AudioEvent[] exceptions)
	{
		float time = 0;
		while (time < duration)
		{
			SetVolumes(Mathf.Lerp(volume, 1, FadeCurve.Evaluate(time / duration)), music, ambience, exceptions);
			time += Time.deltaTime;
			yield return null;
		}
	}

	public IEnumerator FadeOutVolume(float volume, float duration, bool music, bool ambience, params AudioEvent[] exceptions)
    {
		float time = 0;
        while (time < duration)
        {
            SetVolumes(Mathf.Lerp(1, volume, FadeCurve.Evaluate(time / duration)), music, ambience, exceptions);
            time += Time.deltaTime;
            yield return null;
        }
	}

	public static void ChangeVolumes(float volume, bool music, bool ambience, params AudioEvent[] exceptions)
	{
		Instance.SetVolumes(volume, music, ambience, exceptions);
	}
	
	/// <summary>
	/// Music is scaled by musicVolume and ambience by ambienceVolume. Each registered event is
	/// scaled from its own base volume. Every exception is then set back to its base volume;
	/// exceptions come last so they override the event loop. Example: volume 0.4 with an event
	/// volume of 0.5 gives 0.2.
	/// </summary>
	public void SetVolumes(float volume, bool music, bool ambience, params AudioEvent[] exceptions)
	{
		if (music && _music)
			MusicVolume(volume);
		if (ambience && _ambient)
			_ambient.volume = volume * ambienceVolume;
		for (int i = 0; i < _events.Count; i++)
		{
			if (_events[i].currentSource != null)
				_events[i].currentSource.volume = _events[i].volume * volume;
		}
		for (int i = 0; i < exceptions.Length; i++)
		{
            if (exceptions[i].currentSource != null)
                exceptions[i].currentSource.volume = exceptions[i].volume;
		}
	}

    /// <summary>
    /// Pitch here, and volume in ChangeVolume, are set relative to the event's own base values, not
    /// the source's current ones.
    /// </summary>
    public static void OffsetPitch(float offset, AudioEvent audioEvent)
    {
        if (audioEvent.currentSource != null)
        {
            audioEvent.currentSource.pitch = audioEvent.pitch + offset;
        }
    }

	public static void ChangeVolume(float volume, AudioEvent audioEvent)
	{
		if (audioEvent.currentSource != null)
		{
			audioEvent.currentSource.volume = audioEvent.volume * volume;
		}
	}
	
	public static void MusicVolume(float volume)
	{
		Instance.SetMusicVolume(volume);
	}
	
	/// <summary>
	/// Needs a current music source; _music stays null until the first PlayMusic.
	/// </summary>
	public void SetMusicVolume(float volume)
	{
		_music.volume = volume * musicVolume;
	}
}
