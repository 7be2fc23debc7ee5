/*
 * Level exit trigger. When the character enters and the last puzzle checkpoint is Safe, it reports
 * completion, waits, clears the per-level checkpoint keys and loads the next scene; otherwise it
 * shows a subtitle. The static LoadNextLevel reaches the instance stored in Awake and cleared in
 * OnDestroy.
 */
using System;
using System.Collections;

using UnityEngine;

public class NextLevel : MonoBehaviour
{
    static NextLevel _instance;

    public string nextLevel = string.Empty;
    public Checkpoint lastPuzzleCheckpoint;
    // How long the boy runs off before the next level loads.
    public float waitDuration = 2f;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        if (nextLevel == string.Empty)
        {
            Debug.LogError("The next level is not declared");
        }

        if (!lastPuzzleCheckpoint)
        {
            Debug.LogError("The last puzzle is not declared");
        }
    }

    public static void LoadNextLevel(float waitDuration)
    {
        // Runs on the instance from the latest Awake; with none alive, _instance is null.
        _instance.StartCoroutine(_instance.GoToNextLevel(waitDuration));
    }

    IEnumerator GoToNextLevel(float waitDuration)
    {
        if (lastPuzzleCheckpoint && lastPuzzleCheckpoint.Safe)
        {
            GA.API.Design.NewEvent("LevelCompleted: " + Application.loadedLevelName, Time.timeSinceLevelLoad);
            PlayerEvents.Instance.LevelComplete();

            yield return new WaitForSeconds(waitDuration);

            PlayerPrefs.DeleteKey("lastCheckpointId");
            PlayerPrefs.DeleteKey("lastCheckpointSafe");
            //if it is not a returning game, delete by default
            if (!PlayerPrefs.GetString("noSave").Equals("true"))
            {
                PlayerPrefs.DeleteKey("CONTINUE_lastCheckpointId");
                PlayerPrefs.DeleteKey("CONTINUE_lastCheckpointSafe");
            }

            // Clearing the flag stops Checkpoint from sending its analytics event in later levels.
            Globals.STARTED_NEW_GAME = false;
            Application.LoadLevel(nextLevel);
        }
        else
        {
            // Shown for five seconds on each entry while the checkpoint is not safe.
            Subtitles.AddSubtitle("You haven't convinced The Fear yet", 5f);
            yield return null;
        }

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == Character.Instance.gameObject)
        {
            LoadNextLevel(waitDuration);
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
