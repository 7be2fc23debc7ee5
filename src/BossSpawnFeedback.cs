/*
 * Shows a spawn marker that grows in and shrinks out along scaleCurve over `time` seconds, scaled
 * by `scale`. GoToPosition either snaps it to a new spot and grows it, or, if it is showing or the
 * character's rope is in use, shrinks it first and regrows it at the new spot. The coroutines are
 * started by string name, so StopCoroutine("Disappear") can cancel one already running.
 */
using UnityEngine;
using System.Collections;

public class BossSpawnFeedback : MonoBehaviour {
	public AnimationCurve scaleCurve;
	public bool appeared;
	public float time = 0.8f;
	public float scale = 1f;

	bool _startHolding = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void GoToPosition(Vector3 newPosition) {
		if (Character.Instance.Rope.IsInUse) {
			StopCoroutine("Disappear");
			StartCoroutine("Disappear", newPosition);
		}
		else {
			if (appeared) {
				StopCoroutine("Disappear");
				StartCoroutine("Disappear", newPosition);
			}
			else {
				transform.position = newPosition;
				StartCoroutine("Appear");
			}
		}
	}

	public IEnumerator Appear() {
		// Set at the start, so a GoToPosition that arrives while the marker is still growing goes
		// through Disappear.
		appeared = true;
		float t = 0f;
		renderer.enabled = true;
		while (t < time) {
			t += Time.deltaTime;
			transform.localScale = Vector3.one * scale * scaleCurve.Evaluate(t/time);
			yield return null;
		}
	}

	public IEnumerator Disappear(Vector3 newPosition) {
		// Runs the curve backwards from t = time to 0. If it is stopped partway, the restarted run
		// still begins at full size.
		float t = time;
		StopCoroutine("Appear");
		renderer.enabled = true;
		while (t > 0) {
			t -= Time.deltaTime;
			transform.localScale = Vector3.one * scale * scaleCurve.Evaluate(t/time);

			yield return null;
		}
		renderer.enabled = false;
		appeared = false;
		_startHolding = false;

		// Vector3.zero stands for "no new position", so the marker stays hidden; the parameterless
		// Disappear relies on this.
		if (newPosition != Vector3.zero) {
			transform.position = newPosition;
			StartCoroutine("Appear");
		}
	}

	public void Disappear() {
		if (appeared) {
			StopCoroutine("Disappear");
			StartCoroutine("Disappear", Vector3.zero);
		}
	}
}
