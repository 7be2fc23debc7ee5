using UnityEngine;
using System.Collections;

public class TitleMenu : MonoBehaviour {
    // The splash is shown on the first title load only; ClearCheckpoints also turns it off.
    public static bool ShowSplashOnLoad = true;

    [SerializeField] private GameObject _splash;
    [SerializeField] private float _splashTime = 3f;
    [SerializeField] private Transform _menuCamera;

    void Start()
    {
        if (ShowSplashOnLoad)
        {
            ShowSplashOnLoad = false;
            StartCoroutine(ShowSplash());
        }
        else
            _splash.SetActive(false);
    }

    IEnumerator ShowSplash()
    {
        _splash.SetActive(true);
        yield return new WaitForSeconds(_splashTime);
        _splash.SetActive(false);
    }

    public static void LoadLevel(string name)
    {
        Application.LoadLevel(name);
    }

    // Puts the menu camera on the given screen's camera spot.
    public void MoveGUICamera(Transform target)
    {
        _menuCamera.position = target.position;
        _menuCamera.rotation = target.rotation;
    }
}
