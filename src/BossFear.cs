/*
 * Runs a boss encounter from start to finish. When the _theFear object enters this trigger, it
 * starts the fight: it marks the checkpoint unsafe, starts the puzzle, music, clock and spawning,
 * closes the entrance door, drops the platform and shakes the camera. Update then checks the
 * PuzzleComplete component every frame; once the puzzle is completed it opens the exit door and
 * runs DiePortal. Awake creates the worm spawn feedback object from Resources, which DiePortal
 * later moves and hides.
 */
using UnityEngine;
using System.Collections;

public class BossFear : MonoBehaviour {
	[SerializeField] private TheFear _theFear;
	[SerializeField] private FearGrow _fearGrow;
    [SerializeField] private float _shakeIntensity = 0.2f;
    [SerializeField] private float _shakeDecay = 0.001f;
	[SerializeField] private Transform _entranceDoor;
    [SerializeField] private Transform _exitDoor;
    [SerializeField] private Transform _doorEnter;
    [SerializeField] private Transform _doorExit;
    [SerializeField] private Vector3 _doorEnterRotation = new Vector3(0, 0, 0);
    [SerializeField] private Vector3 _doorExitRotation = new Vector3(0, -100, 0);
	[SerializeField] private GameObject _timer;
    [SerializeField] private GameObject _fallingPlatform;
	private SpawnSocks _spawn;
	private PuzzleComplete _puzzle;
	private BossSpawnFeedback _bossSpawnFeedback;
	/// <summary>
	/// Keeps the puzzle-completed branch in Update to a single run.
	/// </summary>
	private bool _once = false;
	/// <summary>
	/// Keeps the trigger start-up to a single run, so re-entering the trigger does not restart the
	/// fight.
	/// </summary>
	private bool _growOnce;
	private AudioAnimationFear _audio;
    public AudioClip music;
    public AudioClip endMusic;
	void Awake(){	  
		_spawn = GetComponent<SpawnSocks>();
		_puzzle = GetComponent<PuzzleComplete>();
		// Places the feedback object one unit toward negative z from this object.
		_bossSpawnFeedback = ((GameObject)Instantiate(Resources.Load<GameObject>("BossSpawnWorm"))).GetComponent<BossSpawnFeedback>();
		_bossSpawnFeedback.transform.position = transform.position - Vector3.forward;

		_audio = _theFear.GetComponent<AudioAnimationFear>();
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (!_once && _puzzle.completed) {
			_once = true;
			StartCoroutine(OpenDoor(_exitDoor));
			StartCoroutine(DiePortal());
		}
	}

	void OnTriggerEnter(Collider c) {
		if (!_growOnce && c.gameObject == _theFear.gameObject) {
			// The CONTINUE_ copy is written only when "noSave" is not "true"; GetString returns an
			// empty string for a missing key, so a missing key still writes it.
			PlayerPrefs.SetString("lastCheckpointSafe","false");
			if(!PlayerPrefs.GetString("noSave").Equals("true"))
				PlayerPrefs.SetString("CONTINUE_lastCheckpointSafe","false");
			_theFear.GetComponent<TutorialHint>().BossBattle();
			_puzzle.BeginPuzzle();
			//only play the Boss music if the LastLevelMusic trigger button ISN'T enabled!!! 
			if(!GameObject.Find("LastLevelMusicTrigger").GetComponent<LastLevelMusicTrigger>().DoNotPlay)
				AudioManager.PlayMusic(music,0);
			_growOnce = true;
			_timer.GetComponent<ClockBigHand>().enabled = true;
			_fearGrow.Grow();
			_theFear.GetComponent<Animator>().SetTrigger("idleScaredTrigger");
			_spawn.enabled = true;
			StartCoroutine(CloseDoor(_entranceDoor));
			_fallingPlatform.GetComponent<Animator>().SetTrigger("fallTrigger");
			StartCoroutine(ShakeCamera());
        }
	}

	IEnumerator ShakeCamera() {
		Vector3 originPosition = Camera.main.transform.position;
		Quaternion originRotation = Camera.main.transform.rotation;
		// The shake uses up the serialized _shakeIntensity itself, so once it reaches zero a later
		// call returns at once. With the defaults 0.2 and 0.001 it lasts 200 frames, whatever the
		// frame rate.
		while (_shakeIntensity > 0) {
			// Each frame picks a new random offset within a sphere of radius _shakeIntensity
			// around the starting position, so the shake does not drift.
			Camera.main.transform.position = originPosition + Random.insideUnitSphere * _shakeIntensity;
			Camera.main.transform.rotation = new Quaternion(
					originRotation.x + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f,
					originRotation.y + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f,
					originRotation.z + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f,
					originRotation.w + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f);
        	_shakeIntensity -= _shakeDecay;
            yield return null;
    	}
	}

	IEnumerator CloseDoor(Transform door) {
		float time = 0;
		float duration = 5f;

		Vector3 initialPosition = door.position;
		Vector3 offsetDoor = new Vector3(0,-5,0);
		while (time < duration) {
			// Lerps from the door's current position rather than from initialPosition, so it eases
			// in: each frame covers a growing fraction (time/duration) of the remaining gap toward
			// 5 units down.
			door.position = Vector3.Lerp(door.position, initialPosition + offsetDoor, time/duration);

            // The door leaf starts turning only after the first second, and uses the same ease-in
            // lerp from its current angles.
            if(time > 1f )
                _doorEnter.eulerAngles = Vector3.Lerp(_doorEnter.eulerAngles, _doorEnterRotation, (time-1)/duration);            
			time += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator OpenDoor(Transform door) {
		float time = 0;
		float duration = 5f;

		Vector3 initialPosition = door.position;
		Vector3 offsetDoor = new Vector3(0,5,0);
		while (time < duration) {
			// Mirrors CloseDoor, but moves 5 units up over 5 seconds, and the exit leaf turns from
			// the first frame.
			door.position = Vector3.Lerp(door.position, initialPosition + offsetDoor, time/duration);
            _doorExit.transform.eulerAngles = Vector3.Lerp(_doorExit.transform.eulerAngles, _doorExitRotation, (time)/duration);
			time += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator DiePortal() {
		_bossSpawnFeedback.GoToPosition(
			transform.position - Vector3.one.Z(0) - Vector3.down * 0.1f
		);

		// Shrinks the boss and plays its death audio while the feedback object moves, then swaps
		// in the end music.
		_fearGrow.ShrinkDie();
		_audio.Die();

        AudioManager.PlayMusic(endMusic,0.0f);

		// Gives the feedback one second before it is hidden.
		yield return new WaitForSeconds(1);

		_bossSpawnFeedback.Disappear();
	}


}
