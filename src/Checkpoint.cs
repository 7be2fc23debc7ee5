/*
 * A checkpoint that reacts to TheFear. Entering an unsafe one stops TheFear, marks it scared, may
 * start a tutorial hint and records progress in PlayerPrefs. Once the checkpoint is Safe, TheFear
 * staying inside releases it once and ends the tutorial. Setting Safe repaints it with the safe or
 * dangerous material; CheckPointController sets it from saved progress on load.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField] int _id;

    Vector3 _checkpointPosition;
    Character _character;
    TheFear _theFear;
    TheFearMovement _theFearMovement;

    Animator _theFearAnimator;

    TutorialHint _tutorialHint;
    HintTalkSystem _hintTalkSystem;

    [SerializeField]
    bool _safe;

    [SerializeField]
    bool _ignoreRefuseMoveAnim;

    [SerializeField]
    Material _safeMat, _dangerousMat;

    /// <summary>
    /// Set once TheFear has been released here; blocks a second release and the Safe setter's
    /// analytics event.
    /// </summary>
    bool _isChecked = false;
    Material _currentMaterial;
    PuzzleComplete _puzzleComplete;
    bool _playRefuseToMove = true;

    void Start()
    {
        _theFear = TheFear.Instance;
        _theFearMovement = _theFear.GetComponent<TheFearMovement>();
        _currentMaterial = renderer.material;
        _puzzleComplete = GetComponent<PuzzleComplete>();

        _theFearAnimator = _theFear.GetComponent<Animator>();

        _tutorialHint = _theFear.GetComponent<TutorialHint>();
        _hintTalkSystem = GetComponent<HintTalkSystem>();

        UpdateMaterials();
    }

    public int Id
    {
        get { return _id; }
    }


    public bool Checked
    {
        set { _isChecked = value; }
        get { return _isChecked; }
    }

    public bool Safe
    {
        get { return _safe; }
        set
        {
            _safe = value;
            
			// Analytics event named after the game object, sent only on becoming safe before
			// release during a new game.
			if (value && !_isChecked && Globals.STARTED_NEW_GAME)
			{
				GA.API.Design.NewEvent(name, Time.timeSinceLevelLoad);		
			}


            UpdateMaterials();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.Equals(_theFear.gameObject))
        {
            if (!_safe)
            {
                if(_hintTalkSystem._hints.Length > 0)
                {
                    _tutorialHint.StartTutorial();
                }

                // lastCheckpointSafe is reset only when passing the saved id, so revisiting
                // earlier checkpoints leaves it alone.
                if (Id > PlayerPrefs.GetInt("lastCheckpointId"))
                {
                    PlayerPrefs.SetString("lastCheckpointSafe", "false");
                }

                // The CONTINUE_ key is skipped when noSave is "true", as the level select menu
                // sets it.
                if (!PlayerPrefs.GetString("noSave").Equals("true"))
                {
                    PlayerPrefs.SetString("CONTINUE_lastCheckpointSafe", "false");
                }

                // The saved id only grows: with 4 saved, entering checkpoint 2 stores nothing.
                if (_id > PlayerPrefs.GetInt("lastCheckpointId"))
                {
                    PlayerPrefs.SetInt("lastCheckpointId", _id);
                    Globals.SaveGame(_id);
                }
                
                _theFearMovement.Move(false);

                // The refuse animation plays at most once per checkpoint, never at id 1 or when
                // _ignoreRefuseMoveAnim is set.
                if(_playRefuseToMove && Id != 1 && !_ignoreRefuseMoveAnim)
                {

                    _theFearAnimator.SetTrigger("refuseToMoveTrigger");
                    _playRefuseToMove = false;
                }

                _theFear.Scared = true;
            }
        }
    }

    void OnTriggerStay(Collider col)
    {
        // Cheap flag test first; after release _isChecked keeps later frames from re-running this.
        if (_safe && !_isChecked)
        {
            if (col.gameObject.Equals(_theFear.gameObject))
            {
                _isChecked = true;
                _theFearMovement.Move(true);
                _theFear.Scared = false;

                if (_tutorialHint.CanInteract())
                {
                    _tutorialHint.EndTutorial();
                }
            }
        }
    }

    /// <summary>
    /// Compares against the material captured in Start and swaps only when different.
    /// </summary>
    public void UpdateMaterials()
    {
        if (_safe)
        {
            if (_currentMaterial != _safeMat) {
                renderer.material = _safeMat;
            }
        }
        else
        {
            if (_currentMaterial != _dangerousMat)
            {
                renderer.material = _dangerousMat;
            }
        }
    }
}
