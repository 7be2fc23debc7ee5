/*
 * Starts the outro narration as soon as the object starts. It plays the event, ducks music to 0.4
 * for the first clip's length with the narration excepted, and shows the subtitle lines for the
 * current language two per _lineDisplayTime.
 */
using UnityEngine;
using System.Collections;

public class OutroSound : MonoBehaviour
{
	[SerializeField] string [] _narrationSubLinesENG;
	[SerializeField] string [] _narrationSubLinesDA; 
	
	public AudioEvent narrationAudio;
	[SerializeField] private float _lineDisplayTime = 5f;
	// Use this for initialization
	void Start ()
	{
		AudioManager.Play(narrationAudio);
		AudioManager.DuckVolume(0.4f, narrationAudio.clips[0].length, true, false, narrationAudio);
		StartCoroutine(TriggerNarration());
	}


	IEnumerator TriggerNarration()
	{
		if (LanguageController.language == Language.English)
		{
			if (_narrationSubLinesENG.Length > 0)
			{
				// Example: 4 lines at 5 s show (0,1) and then (2,3), 10 s in all; an odd last line
				// is shown alone.
				for (int i = 0; i < _narrationSubLinesENG.Length; i += 2)
				{
					Subtitles.AddSubtitle(_narrationSubLinesENG[i], _lineDisplayTime);
					if (_narrationSubLinesENG.Length > i+1)
					{
						Subtitles.AddSubtitle(_narrationSubLinesENG[i+1], _lineDisplayTime);
					}
					yield return new WaitForSeconds(_lineDisplayTime);
				}
			}
			else
				yield return null;
		}
		else
		{
			// Any language other than English uses the DA lines.
			if (_narrationSubLinesDA.Length > 0)
			{
				for (int i = 0; i < _narrationSubLinesDA.Length; i += 2)
				{
					Subtitles.AddSubtitle(_narrationSubLinesDA[i], _lineDisplayTime);
					if (_narrationSubLinesDA.Length > i+1)
					{
						Subtitles.AddSubtitle(_narrationSubLinesDA[i+1], _lineDisplayTime);
					}
					yield return new WaitForSeconds(_lineDisplayTime);
				}
			}
			else yield return null;
		}
	}
}
