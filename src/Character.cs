using UnityEngine;

/// <summary>
/// The boy. Touching an evil sock counts a hit; the third hit kills him.
/// </summary>
public class Character : MonoBehaviour
{
    private const int MAX_HITS = 3;

    public enum SideFacing
    {
        LEFT,
        RIGHT
    }

    private static Character _instance;
    public static Character Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(Character)) as Character;
            }
            return _instance;
        }
    }

    private PlayerRope _rope;

    public PlayerRope Rope
    {
        get { return _rope; }
    }

    public SideFacing Side { get; set; }

    public int NumberOfHits { get; private set; }

    void Awake()
    {
        _rope = GetComponent<PlayerRope>();
    }

    void OnCollisionEnter(Collision collision)
    {
        CheckSockHit(collision.collider);
    }

    void OnTriggerEnter(Collider other)
    {
        CheckSockHit(other);
    }

    private void CheckSockHit(Collider other)
    {
        // The evil sock's collider sits on a child of the object that carries the Sock.
        Transform t = other.transform;
        while (t != null)
        {
            Sock sock = t.GetComponent<Sock>();
            if (sock != null)
            {
                if (!sock.IsHit)
                {
                    NumberOfHits++;
                    if (NumberOfHits >= MAX_HITS)
                    {
                        Die();
                    }
                }
                return;
            }
            t = t.parent;
        }
    }

    /// <summary>
    /// Restarts the level; CheckPointController puts him back at the last checkpoint.
    /// </summary>
    public void Die()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
