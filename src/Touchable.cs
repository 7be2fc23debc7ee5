using UnityEngine;

/// <summary>
/// An object that takes taps from TouchManager; OnTap returns true when it handled the tap.
/// </summary>
public class Touchable : MonoBehaviour
{
    public virtual bool OnTap(Vector3 touchPosition)
    {
        return false;
    }
}
