/*
 * Alternates two child tutorial animations. The swipe trail runs first. When it flags turn, it is
 * disabled and the rotate arrow runs. When the rotate arrow flags turn, it stops, the swipe is
 * re-enabled, and after one second the arrow is reset. That reset lets the waiting trail coroutine
 * move the trail back to its start.
 */
using UnityEngine;
using System.Collections;

public class TutorialMirror : MonoBehaviour {

    private TutorialTrail _swipe;
    private TutorialRotate _rotate;

    private bool _doneRotating;

	void Awake () 
    {
        _swipe = transform.GetComponentInChildren<TutorialTrail>();
        _rotate = transform.GetComponentInChildren<TutorialRotate>();
	}
	
	void Start () 
    {
        _swipe.enabled = true;
        _rotate.enabled = false;
	}
	
	void Update () 
    {
        if (_swipe.turn)
        {
            _swipe.turn = false;
            _rotate.enabled = true;
            StartCoroutine(ResetTrail());
            
        }
        else if (_rotate.turn)
        {
            _rotate.enabled = false;
            _rotate.turn = false;
            Debug.Log(_rotate.transform.eulerAngles);
            StartCoroutine(ResetRotation());
            _swipe.enabled = true;
           
        }
	}

    IEnumerator ResetTrail()
    {
        _swipe.enabled = false;

        // Waits for ResetRotation, so the trail keeps its place until the arrow has been reset.
        while (!_doneRotating)
        {
            yield return null;
        }

        // Clearing the flag makes the next cycle wait again.
        _doneRotating = false;
        _swipe.transform.localPosition = new Vector3(-0.5f, 0, -0.01f);
    }

    IEnumerator ResetRotation()
    {

        yield return new WaitForSeconds(1f);

        // -50 reads back as 310, outside TutorialRotate's 240–280 window, so turn is not set again
        // at once.
        _rotate.transform.eulerAngles = new Vector3(0, 0, -50);

        _doneRotating = true;
    }
}
