using UnityEngine;

/*
 * SoftBackButton.cs
 * ~~~~~~~~~~~~~~~~~
 * This script controls the behaviour of the soft back button.
*/

public class SoftBackButton : Touchable
{
	// Members.
	public Camera guiCamera;
	/// <summary>
	/// Overwritten in screen pixels every time the button is enabled.
	/// </summary>
	public Rect screenBounds;
	
    // Called when the script instance is being loaded.
	void Awake()
	{
        // Hide on startup.
        gameObject.SetActive(false);
	}

    // Calculate the button's screen coordinates.
    void GetScreenCoordinates()
    {
        // Half the local scale either side of the centre gives the corners, so the scale is taken
        // as the button's world size.
        Vector3 topLeft = guiCamera.WorldToScreenPoint(transform.position - transform.localScale / 2);
        Vector3 bottomRight = guiCamera.WorldToScreenPoint(transform.position + transform.localScale / 2);
        // Corners at (100, 50) and (160, 90) give x 100, y 50, width 60, height 40.
        screenBounds = new Rect(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, bottomRight.y - topLeft.y);
    }

    // This function is called when the object becomes enabled and active.
    void OnEnable()
    {
        // Set the button's screen coordinates.
        GetScreenCoordinates();

        // Notify the touch manager.
        TouchManager.softBackButton = this;
    }

    // This function is called when the behaviour becomes disabled or inactive.
    void OnDisable()
    {
        // Notify the touch manager.
        TouchManager.softBackButton = null;
    }

    // Called to handle a click.
    public void Click()
    {
        // Pause.
        if (!PauseMenu.paused) PauseMenu.Pause();
    }
}
