/*
 * Tells whether the boy is within distance units of this object, inclusive; subclasses may
 * override the test.
 */
using UnityEngine;

public class PlayerInteractionDistance : MonoBehaviour
{
    public float distance = 2.0f;

    public virtual bool CanInteract()
    {
        return Vector3.Distance(Character.Instance.transform.position, transform.position) <= distance;
    }
}
