using UnityEngine;

/// <summary>
/// A menu button: raises OnTap when tapped and OnTapAndHoldEnd when a hold ends on it.
/// </summary>
public class TouchableEvents : MonoBehaviour
{
    public event System.Action OnTap;
    public event System.Action OnTapAndHoldEnd;

    public void RaiseTap()
    {
        if (OnTap != null) OnTap();
    }

    public void RaiseTapAndHoldEnd()
    {
        if (OnTapAndHoldEnd != null) OnTapAndHoldEnd();
    }
}
