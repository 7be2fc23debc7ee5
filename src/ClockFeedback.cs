using UnityEngine;

public class ClockFeedback : PlayerInteractionDistance {
	private bool _enabled;

	void Awake () {
	
	}

	// Use this for initialization
	void Start () {
		_enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// _enabled only turns true in Start, so interaction is refused before then.
	/// </summary>
	public override bool CanInteract() {
		return _enabled && Vector3.Distance (Character.Instance.transform.position, transform.position) <= distance;
	}
}
