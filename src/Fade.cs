using UnityEngine;
using System.Collections;

/// <summary>
/// The screen fade: alpha 0 is clear, 1 is black. Only the value is kept; nothing draws it.
/// </summary>
public class Fade : MonoBehaviour
{
	public float alpha = 0;

	private static Fade _instance;
	public static Fade Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Fade)) as Fade;

				if (_instance == null)
				{
					new GameObject("Fade", typeof(Fade));
				}
			}

			return _instance;
		}
	}

	private void Awake ()
	{
		_instance = this;
	}

	public static void Out (float seconds)
	{
		Instance.StartCoroutine(Instance.FadeOut(seconds));
	}

	private IEnumerator FadeOut (float seconds)
	{
		float time = 0;
		while (time < seconds)
		{
			alpha = time / seconds;
			time += Time.deltaTime;
			yield return null;
		}
		alpha = 1;
	}
}
