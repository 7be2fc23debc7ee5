using UnityEngine;

/// <summary>
/// On the rope's collider: passes its collisions on to PlayerRope.
/// </summary>
public class RopeCollider : MonoBehaviour
{
    public event System.Action<Collision> OnCollision;

    void OnCollisionEnter(Collision collision)
    {
        if (OnCollision != null) OnCollision(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        if (OnCollision != null) OnCollision(collision);
    }
}
