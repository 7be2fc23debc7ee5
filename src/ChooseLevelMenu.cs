/*
 * Level select screen. Three level buttons and a back button each answer both a tap and the end of
 * a tap-and-hold; handlers are added in OnEnable and removed in OnDisable so they stay paired.
 * Each level button plays the click sound, clears the saved checkpoint id, sets noSave to "true"
 * and loads its scene through TitleMenu. Start hides levels not yet reached according to
 * CONTINUE_currentLevel unless _debug is set.
 */
using UnityEngine;

public class ChooseLevelMenu : MonoBehaviour {
    [SerializeField] private TouchableEvents _tutorialLevel;
    [SerializeField] private TouchableEvents _level1;
    [SerializeField] private TouchableEvents _bossLevel;
    [SerializeField] private TouchableEvents _backButton;

    public AudioEvent clickSound;

    [SerializeField] private TitleMenu _titleMenu;
    public Transform TitleScreenCamera;

	[SerializeField] private TextMesh _noSaveText;

    [SerializeField] private bool _debug;

    void OnEnable()
    {
        _tutorialLevel.OnTap += TutorialLevelHandler;
        _tutorialLevel.OnTapAndHoldEnd += TutorialLevelHandler;

        _level1.OnTap += Level1Handler;
        _level1.OnTapAndHoldEnd += Level1Handler;

        _bossLevel.OnTap += BossLevelHandler;
        _bossLevel.OnTapAndHoldEnd += BossLevelHandler;

        _backButton.OnTap += BackHandler;
        _backButton.OnTapAndHoldEnd += BackHandler;
    }

    void OnDisable()
    {
        _tutorialLevel.OnTap -= TutorialLevelHandler;
        _tutorialLevel.OnTapAndHoldEnd -= TutorialLevelHandler;

        _level1.OnTap -= Level1Handler;
        _level1.OnTapAndHoldEnd -= Level1Handler;

        _bossLevel.OnTap -= BossLevelHandler;
        _bossLevel.OnTapAndHoldEnd -= BossLevelHandler;

        _backButton.OnTap -= BackHandler;
        _backButton.OnTapAndHoldEnd -= BackHandler;
    }

    void Awake()
    {
        
    }

	void Start ()
    {
        LockLevels();
	}

    void TutorialLevelHandler()
    {
        AudioManager.Play(clickSound);

        // Clearing the id starts the level from its beginning; noSave makes Checkpoint and
        // NextLevel leave the CONTINUE_ keys untouched during this replay.
        PlayerPrefs.DeleteKey("lastCheckpointId");
        PlayerPrefs.SetString("noSave", "true");

        TitleMenu.LoadLevel("TutorialLevel"); 
    }

    void Level1Handler()
    {
        AudioManager.Play(clickSound);

        PlayerPrefs.DeleteKey("lastCheckpointId");
        PlayerPrefs.SetString("noSave", "true");

        TitleMenu.LoadLevel("PuzzleLevel");
    }

    void BossLevelHandler()
    {
        AudioManager.Play(clickSound);

        PlayerPrefs.DeleteKey("lastCheckpointId");
        PlayerPrefs.SetString("noSave", "true");

        TitleMenu.LoadLevel("BossLevel");
    }

    void BackHandler()
    {
        AudioManager.Play(clickSound);
        // Returns to the title screen by moving the GUI camera to TitleScreenCamera.
        _titleMenu.MoveGUICamera(TitleScreenCamera);
    }

    void LockLevels()
    {
        // GetString returns an empty string when the key is absent.
        string currentLevel = PlayerPrefs.GetString("CONTINUE_currentLevel");
        if (!_debug)
        {
            // Unlock table: empty or TutorialLevel shows only the tutorial, PuzzleLevel adds level
            // 1, BossLevel shows all three; any other value leaves the buttons as they are.
            if (currentLevel.Equals(string.Empty) || currentLevel.Equals("TutorialLevel")
                || currentLevel.Equals(Application.loadedLevel))
            {
                _level1.gameObject.SetActive(false);
                _bossLevel.gameObject.SetActive(false);
            }
            else if (currentLevel.Equals("PuzzleLevel"))
            {
                // SetActive is called only when the button is inactive.
                if(!_level1.gameObject.activeSelf)
                {

                    _level1.gameObject.SetActive(true);
                }

                _bossLevel.gameObject.SetActive(false);
            }
            else if (currentLevel.Equals("BossLevel"))
            {
                if (!_level1.gameObject.activeSelf)
                {
                    _level1.gameObject.SetActive(true);
                }

                if(!_bossLevel.gameObject.activeSelf)
                {
                    _bossLevel.gameObject.SetActive(true);
                }
            }
        }
    }
}
