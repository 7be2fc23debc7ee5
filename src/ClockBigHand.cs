/*
 * Runs the boss timer. The hand turns clockwise through a full turn in _fullRotationTime seconds
 * while the fear grows toward endSize times its Awake scale. If the hand reaches zero before the
 * puzzle is completed, the level fails; if the puzzle is completed first, the timer stops and
 * FearGrow takes over sizing.
 */
using UnityEngine;
using System.Collections;

public class ClockBigHand : MonoBehaviour {
	[SerializeField] private float _speed = 5f;
	[SerializeField] private TheFear _theFear;

	public float _fullRotationTime = 20f; 

	private Vector3 _initialSize;
	private bool _stopTime = false;
	public float endSize = 3f;
	[SerializeField] private PuzzleComplete _puzzle;

	public AudioEvent dieSound;
	private AudioSource music;

    void Awake(){
		_initialSize = _theFear.transform.localScale;
	}	
    
    // Use this for initialization
	void Start () {
      if(GameObject.Find("Music").GetComponent<AudioSource>()!=null)
        music=GameObject.Find("Music").GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {	
		if (!_stopTime) {
			// 360/_fullRotationTime degrees per second: with the default 20, that is 18 degrees
			// per second.
			transform.Rotate(new Vector3(0,0,-Time.deltaTime*360/_fullRotationTime));
			_theFear.transform.localScale = Vector3.Lerp (_theFear.transform.localScale , _initialSize*endSize, Time.deltaTime / _fullRotationTime);

			// Fires once the hand's z angle wraps down below 1 degree; _stopTime keeps the failure
			// from starting more than once.
			if (transform.rotation.eulerAngles.z < 1) {
					_stopTime = true;
					StartCoroutine(FailBossLevel());

			}
			if (_puzzle.completed) {
				_theFear.GetComponent<FearGrow>().enabled = true;
	            _theFear.GetComponent<FearGrow>().setNormalSize = true;
				_stopTime = true;
			}
		}
	}

  IEnumerator FailBossLevel() {
    //if the music was playing
    if(GameObject.Find("Music").GetComponent<AudioSource>()!=null)
      //stop it
      GameObject.Find("Music").GetComponent<AudioSource>().Stop();
    AudioManager.Play(dieSound);
    Subtitles.AddSubtitle(" But the night never ended.. ", 3f);
    // Waits for the 3-second subtitle to finish before the character dies.
    yield return new WaitForSeconds(3);

    Character.Instance.Die();

  }
}
