/*
 * Editor-only tool that destroys itself in builds; its two inspector checkboxes act as buttons.
 * When one is ticked, Update unticks it and either reloads the level without a saved checkpoint or
 * wipes level and continue progress and loads the Title scene without the splash.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClearCheckpoints : MonoBehaviour
{
    [SerializeField] bool _clear;
    [SerializeField] bool _resetAllProgress;

    void Awake()
    {
        if (!Application.isEditor)
        {
            Destroy(this);
        }
    }

    void Update()
    {
        if(_clear)
        {
            _clear = false;
            PlayerPrefs.DeleteKey("lastCheckpointId");
            Application.LoadLevel(Application.loadedLevel);
        }

        if(_resetAllProgress)
        {
            _resetAllProgress = false;
            PlayerPrefs.DeleteKey("lastCheckpointId");
            PlayerPrefs.DeleteKey("currentLevel");
            PlayerPrefs.DeleteKey("CONTINUE_lastCheckpointId");
            PlayerPrefs.DeleteKey("CONTINUE_currentLevel");
            TitleMenu.ShowSplashOnLoad = false;

            Application.LoadLevel("Title");
        }
    }
}
