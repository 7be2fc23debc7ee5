using UnityEngine;
using System.Collections;

/// <summary>
/// Rolls the credits up for a while, then loads the title.
/// </summary>
public class CreditsScene : MonoBehaviour
{
	[SerializeField] private Transform _credits;
	[SerializeField] private float _speed = 1f;
	[SerializeField] private float _duration = 20f;

	private static CreditsScene _instance;
	public static CreditsScene Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(CreditsScene)) as CreditsScene;

				if (_instance == null)
				{
					new GameObject("CreditsScene", typeof(CreditsScene));
				}
			}

			return _instance;
		}
	}

	private void Awake ()
	{
		_instance = this;
	}

	public void StartCredits ()
	{
		StartCoroutine(RollCredits());
	}

	private IEnumerator RollCredits ()
	{
		float time = 0;
		while (time < _duration)
		{
			// A credits scene made on demand has no credits to move: it only waits.
			if (_credits)
				_credits.position += Vector3.up * _speed * Time.deltaTime;
			time += Time.deltaTime;
			yield return null;
		}
		Application.LoadLevel("Title");
	}
}
