/*
 * Base class for components that respond when a light's area or ray reaches them.
 */
using UnityEngine;

public abstract class ILightHit : MonoBehaviour
{
    public abstract void HitByLightArea();

    public abstract void HitByLight(LightSource source, RaycastHit hit, Vector3 direction);
}
