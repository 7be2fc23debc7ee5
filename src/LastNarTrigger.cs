/*
 * Runs a two-part narration the first time the character enters the trigger. Part one plays its
 * event, ducks music to 0.4 for the length of the first clip while the narration keeps its own
 * volume, and shows subtitles. After those lines and timeToWait, part two does the same with the
 * second event and line set. The ENG arrays are used when LanguageController.language is English,
 * the DA arrays otherwise.
 */
using UnityEngine;
using System.Collections;

public class LastNarTrigger : MonoBehaviour
{
	[SerializeField] string [] _narrationSubLinesENG1;
	[SerializeField] string [] _narrationSubLinesDA1;
	[SerializeField] string [] _narrationSubLinesENG2;
	[SerializeField] string [] _narrationSubLinesDA2;
	[SerializeField] bool _debugGizmos = false;
	
	public AudioEvent narrationAudio1;
	public AudioEvent narrationAudio2;
	private bool _triggered;
	
	private Character _character;
	[SerializeField] private float _lineDisplayTime = 5f;
	[SerializeField] private float timeToWait = 5f;
	
	// Use this for initialization
	void Start ()
	{
		_character = Character.Instance;
	}
	
	void OnTriggerEnter(Collider col)
	{
		// _triggered keeps the trigger one-shot.
		if (col.gameObject.Equals(_character.gameObject) && !_triggered)
		{
			AudioManager.Play(narrationAudio1);
			// The ducking lasts only the first clip's length. The narration event is passed as an
			// exception so SetVolumes restores it to its own volume.
			AudioManager.DuckVolume(0.4f, narrationAudio1.clips[0].length, true, false, narrationAudio1);
			StartCoroutine(TriggerNarration1());
			_triggered = true;
		}
	}
	
	IEnumerator TriggerNarration1()
	{
		if (LanguageController.language == Language.English)
		{
			if (_narrationSubLinesENG1.Length > 0)
			{
				// Lines go out in pairs, with one wait per pair. Example: 5 lines at 5 s give
				// pairs (0,1), (2,3) and (4), which is 15 s before the timeToWait pause.
				for (int i = 0; i < _narrationSubLinesENG1.Length; i += 2)
				{
					Subtitles.AddSubtitle(_narrationSubLinesENG1[i], _lineDisplayTime);
					if (_narrationSubLinesENG1.Length > i+1)
					{
						Subtitles.AddSubtitle(_narrationSubLinesENG1[i+1], _lineDisplayTime);
					}
					yield return new WaitForSeconds(_lineDisplayTime);
				}
				yield return new WaitForSeconds (timeToWait);
				// Started as a separate coroutine, so part two runs on its own after this one
				// ends.
				StartCoroutine(TriggerNarration2());
			}
			else
			{
				// With no lines, part two still follows after timeToWait.
				yield return new WaitForSeconds (timeToWait);
				StartCoroutine(TriggerNarration2());
			}
		}
		else
		{
			if (_narrationSubLinesDA1.Length > 0)
			{
				for (int i = 0; i < _narrationSubLinesDA1.Length; i += 2)
				{
					Subtitles.AddSubtitle(_narrationSubLinesDA1[i], _lineDisplayTime);
					if (_narrationSubLinesDA1.Length > i+1)
					{
						Subtitles.AddSubtitle(_narrationSubLinesDA1[i+1], _lineDisplayTime);
					}
					yield return new WaitForSeconds(_lineDisplayTime);
				}
				yield return new WaitForSeconds (timeToWait);
				StartCoroutine(TriggerNarration2());
			}
			else
			{
				yield return new WaitForSeconds (timeToWait);
				StartCoroutine(TriggerNarration2());
			}
		}
	}	
	
	IEnumerator TriggerNarration2()
	{
		AudioManager.Play(narrationAudio2);
		// Part two ducks again for the length of its own first clip.
		AudioManager.DuckVolume(0.4f, narrationAudio2.clips[0].length, true, false, narrationAudio2);
		if (LanguageController.language == Language.English)
		{
			if (_narrationSubLinesENG2.Length > 0)
			{
				for (int i = 0; i < _narrationSubLinesENG2.Length; i += 2)
				{
					Subtitles.AddSubtitle(_narrationSubLinesENG2[i], _lineDisplayTime);
					if (_narrationSubLinesENG2.Length > i+1)
					{
						Subtitles.AddSubtitle(_narrationSubLinesENG2[i+1], _lineDisplayTime);
					}
					yield return new WaitForSeconds(_lineDisplayTime);
				}
			}
			else
				yield return null;
		}
		else
		{
			if (_narrationSubLinesDA2.Length > 0)
			{
				for (int i = 0; i < _narrationSubLinesDA2.Length; i += 2)
				{
					Subtitles.AddSubtitle(_narrationSubLinesDA2[i], _lineDisplayTime);
					if (_narrationSubLinesDA2.Length > i+1)
					{
						Subtitles.AddSubtitle(_narrationSubLinesDA2[i+1], _lineDisplayTime);
					}
					yield return new WaitForSeconds(_lineDisplayTime);
				}
			}
			else yield return null;
		}
	}

	void OnDrawGizmos()
	{
		if (_debugGizmos == true)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawCube(transform.position, new Vector3(1,1,1));
		}
	}
}
