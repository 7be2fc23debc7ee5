/*
 * Draws four buttons that set the full rotation time of the ClockBigHand on the same GameObject to
 * 40, 60, 80 or 120; the else-if chain applies at most one per OnGUI pass.
 */
using UnityEngine;

public class GUITest : MonoBehaviour {

	ClockBigHand _clock;
	
	void Awake () {
		_clock = GetComponent<ClockBigHand>();
	}

	void OnGUI (){
		Debug.Log("GUI");
		if (GUI.Button (new Rect (50, 100, 80, 20), "40")){
			_clock._fullRotationTime = 40;
		}
		else if (GUI.Button (new Rect (50, 140, 80, 20), "60")){
			_clock._fullRotationTime = 60;
		}
		else if (GUI.Button (new Rect (50, 180, 80, 20), "80")){
			_clock._fullRotationTime = 80;
		}
		else if (GUI.Button (new Rect (50, 220, 80, 20), "120")){
			_clock._fullRotationTime = 120;
		}
		
	}
}
