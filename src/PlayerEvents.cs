/*
 * Carries the player's events on one scene object, so code that acts and code that reacts need
 * only a reference to it. Senders call a method, and listeners subscribe to the matching event. A
 * method with no subscribers does nothing.
 */
using UnityEngine;

/// <summary>
/// Raises the player's events; each method raises the event of the same name.
/// </summary>
public class PlayerEvents : MonoBehaviour
{
    private static PlayerEvents _instance;
    public static PlayerEvents Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a stale cached instance is dropped
            // and the scene is searched again. If none is placed, Instance returns null rather
            // than making one.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PlayerEvents)) as PlayerEvents;
            }
            return _instance;
        }
    }

    public event System.Action OnShootGun;
    public event System.Action OnGunHit;
    public event System.Action OnMissHit;
    public event System.Action<GameObject> OnGunHitObject;
    public event System.Action<float, Vector2> OnSwinging;
    public event System.Action<float> OnSwingingStart;
    public event System.Action OnSwingingStop;
    public event System.Action<float> OnAddSwingingForce;
    public event System.Action OnReelStop;
    public event System.Action OnReelPlayerIn;
    public event System.Action OnReelPlayerOut;
    public event System.Action OnJumpOffRope;
    public event System.Action OnDeactivateRope;
    public event System.Action OnLanding;
    public event System.Action OnLevelComplete;
    public event System.Action OnRunStart;
    public event System.Action OnRunEnd;
    public event System.Action OnWalkStart;
    public event System.Action OnWalkEnd;
    public event System.Action OnRotateMirrorStart;
    public event System.Action OnRotateMirrorEnd;

    public void ShootGun()
    {
        // The check skips the call when no handler is attached, since invoking a null delegate
        // would throw.
        if (OnShootGun != null) OnShootGun();
    }

    public void GunHit()
    {
        if (OnGunHit != null) OnGunHit();
    }

    public void MissHit()
    {
        if (OnMissHit != null) OnMissHit();
    }

    public void GunHitObject(GameObject hitObject)
    {
        if (OnGunHitObject != null) OnGunHitObject(hitObject);
    }

    /// <summary>
    /// Both arguments are passed unchanged to every handler.
    /// </summary>
    public void Swinging(float velocity, Vector2 pointInCircle)
    {
        if (OnSwinging != null) OnSwinging(velocity, pointInCircle);
    }

    public void SwingingStart(float velocity)
    {
        if (OnSwingingStart != null) OnSwingingStart(velocity);
    }

    public void SwingingStop()
    {
        if (OnSwingingStop != null) OnSwingingStop();
    }

    public void AddSwingingForce(float direction)
    {
        if (OnAddSwingingForce != null) OnAddSwingingForce(direction);
    }

    public void ReelStop()
    {
        if (OnReelStop != null) OnReelStop();
    }

    public void ReelPlayerIn()
    {
        if (OnReelPlayerIn != null) OnReelPlayerIn();
    }

    public void ReelPlayerOut()
    {
        if (OnReelPlayerOut != null) OnReelPlayerOut();
    }

    public void JumpOffRope()
    {
        if (OnJumpOffRope != null) OnJumpOffRope();
    }

    public void DeactivateRope()
    {
        if (OnDeactivateRope != null) OnDeactivateRope();
    }

    public void Landing()
    {
        if (OnLanding != null) OnLanding();
    }

    public void LevelComplete()
    {
        // Handlers run synchronously, in the order they were added, before LevelComplete returns.
        if (OnLevelComplete != null) OnLevelComplete();
    }

    public void RunStart()
    {
        if (OnRunStart != null) OnRunStart();
    }

    public void RunEnd()
    {
        if (OnRunEnd != null) OnRunEnd();
    }

    public void WalkStart()
    {
        if (OnWalkStart != null) OnWalkStart();
    }

    public void WalkEnd()
    {
        if (OnWalkEnd != null) OnWalkEnd();
    }
}
