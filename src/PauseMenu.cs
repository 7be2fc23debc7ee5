using UnityEngine;

public class PauseMenu : MonoBehaviour {
    public static bool paused;

    [SerializeField] private GameObject _menu;

    // Stops game time and shows the menu of the pause menu placed in the level, if there is one.
    public static void Pause()
    {
        Time.timeScale = 0;
        paused = true;

        PauseMenu pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
        if (pauseMenu)
            pauseMenu._menu.SetActive(true);
    }
}
