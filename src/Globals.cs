using UnityEngine;

public static class Globals
{
    /// <summary>
    /// Whether this play started as a new game; NextLevel clears it on leaving a level.
    /// </summary>
    public static bool STARTED_NEW_GAME;

    /// <summary>
    /// Keeps the checkpoint and level to continue from, unless playing from the level menu.
    /// </summary>
    public static void SaveGame(int id)
    {
        if (!PlayerPrefs.GetString("noSave").Equals("true"))
        {
            PlayerPrefs.SetInt("CONTINUE_lastCheckpointId", id);
            PlayerPrefs.SetString("CONTINUE_currentLevel", Application.loadedLevelName);
            PlayerPrefs.SetString("currentLevel", Application.loadedLevelName);
        }
    }
}
