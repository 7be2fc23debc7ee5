using UnityEngine;

/// <summary>
/// Each tap turns its light on or off.
/// </summary>
public class LightSwitchOnOff : Touchable
{
    [SerializeField] private LightSource _light;

    public bool on;

    public override bool OnTap(Vector3 touchPosition)
    {
        on = !on;
        _light.enabled = on;
        return true;
    }
}
