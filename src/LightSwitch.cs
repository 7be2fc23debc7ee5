using UnityEngine;

/// <summary>
/// Turns its light on at the first tap; it stays on.
/// </summary>
public class LightSwitch : Touchable
{
    [SerializeField] private LightSource _light;

    public bool on;

    public override bool OnTap(Vector3 touchPosition)
    {
        on = true;
        _light.enabled = true;
        return true;
    }
}
