/*
 * Plays a narration event once, the first time the character enters the trigger. It ducks music to
 * 0.55 for the first clip's length, keeps the narration at its own volume, and shows subtitles in
 * the current language two at a time.
 */
using UnityEngine;
using System.Collections;

public class NarrationTrigger : MonoBehaviour
{
	[SerializeField] string [] _narrationSubLinesENG;
	[SerializeField] string [] _narrationSubLinesDA;
	[SerializeField] bool _debugGizmos = false;
	
	public AudioEvent narrationAudio;
	private bool _triggered;
	
	private Character _character;
	[SerializeField] private float _lineDisplayTime = 5f;

	// Use this for initialization
	void Start ()
	{
		_character = Character.Instance;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.Equals(_character.gameObject) && !_triggered)
		{
			AudioManager.Play(narrationAudio);
			// The narration event is passed as an exception so ducking leaves it at its base
			// volume.
			AudioManager.DuckVolume(0.55f, narrationAudio.clips[0].length, true, false, narrationAudio);
			StartCoroutine(TriggerNarration());
			_triggered = true;
		}
	}
	
	IEnumerator TriggerNarration()
	{
		if (LanguageController.language == Language.English)
		{
			if (_narrationSubLinesENG.Length > 0)
			{
				// Example: 3 lines at 5 s show (0,1), then (2) alone, 10 s in all.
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

	void OnDrawGizmos()
	{
		if (_debugGizmos == true)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawCube(transform.position, new Vector3(1,1,1));
		}
	}
}
