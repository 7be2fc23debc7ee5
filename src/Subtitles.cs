using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the current subtitle lines, one under the other, in the TextMesh on its object; each line
/// stays up for its own time.
/// </summary>
public class Subtitles : MonoBehaviour
{
	private List<string> _lines = new List<string>();
	private List<float> _endTimes = new List<float>();
	private TextMesh _textMesh;

	private static Subtitles _instance;
	public static Subtitles Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Subtitles)) as Subtitles;

				if (_instance == null)
				{
					new GameObject("Subtitles", typeof(TextMesh), typeof(Subtitles));
				}
			}

			return _instance;
		}
	}

	private void Awake ()
	{
		_instance = this;
		_textMesh = GetComponent<TextMesh>();
	}

	public static void AddSubtitle (string text, float seconds)
	{
		Instance._lines.Add(text);
		Instance._endTimes.Add(Time.time + seconds);
		Instance.ShowLines();
	}

	private void Update ()
	{
		for (int i = _lines.Count - 1; i >= 0; i--)
		{
			if (Time.time >= _endTimes[i])
			{
				_lines.RemoveAt(i);
				_endTimes.RemoveAt(i);
			}
		}
		ShowLines();
	}

	private void ShowLines ()
	{
		_textMesh.text = string.Join("\n", _lines.ToArray());
	}
}
