using UnityEngine;

public class DisableRendererForChildren : MonoBehaviour {
	// Use this for initialization
	void Start () {
		for(int i=0;i<transform.childCount;i++) {
			// Turns off each whole child object, not just its renderer. This happens once, at
			// Start.
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
