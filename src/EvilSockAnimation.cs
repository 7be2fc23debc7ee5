/*
 * Drives an enemy's Animator and reshapes its collider when the second animator layer is switched
 * on or off. Awake picks the collider by whether a BossWormAdjust is present: the boss uses a
 * capsule under a fixed child path, others the first BoxCollider in their children. The original
 * dimensions are cached so SetAnimatorLayer(0) can restore them. Start starts idle animations at
 * random points.
 */
using UnityEngine;

public class EvilSockAnimation : MonoBehaviour
{
    const string CHILD_NAME = "geo_evilSock04";
    const string CHILD_CHILD_NAME = "geo_evilSock_04";

    Animator _animator;
    BossWormAdjust _boss;

    BoxCollider _col;
    Vector3 _cachedSize;

    CapsuleCollider _capsuleCollider;
    float _cachedHeight;
    float _cachedRadius;

    Vector3 _cachedCenter;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _boss = GetComponent<BossWormAdjust>();

        if(_boss)
        {
            _capsuleCollider = transform.FindChild(CHILD_NAME).FindChild(CHILD_CHILD_NAME).GetComponent<CapsuleCollider>();
            _cachedHeight = _capsuleCollider.height;
            _cachedRadius = _capsuleCollider.radius;
            _cachedCenter = _capsuleCollider.center;
        }
        else
        {
            _col = GetComponentInChildren<BoxCollider>();
            _cachedSize = _col.size;
            _cachedCenter = _col.center;
        }
    }

    void Start()
    {
        // start animation from random point in animation if it's not moving
        if(GetComponent<WormBehavior>().type != WormBehavior.WormType.MOVETOWARDSY)
        {
            // A random normalized time from 0 to 1 keeps still worms from idling in step;
            // idleState is the hash of "GroundLayer.Idle".
            _animator.Play(idleState, 0, Random.Range(0.0f, 1.0f));
        }
    }

    void StartAnimation()
    {
        _animator.SetTrigger("startAnimationTrigger");
    }

    public void PlayAnimation(string state, bool b)
    {
        _animator.SetBool(state, b);
    }

    public void TriggerAnimation(string state)
    {
        _animator.SetTrigger(state);
    }

    /// <summary>
    /// The weight is set on layer 1 only when that layer exists; only 0 and 1 change the collider,
    /// other values only the layer weight.
    /// </summary>
    public void SetAnimatorLayer(int weight)
    {
        if(_animator.layerCount > 1)
            _animator.SetLayerWeight(1, weight);

        if(weight == 1)
        {
            if(!_boss)
            {
                _col.size = new Vector3(0.12f, 1.0f, 0.08f);
                _col.center = new Vector3(0.0f, -0.6f, 0.0f);
            }
            else
            {
                // The boss capsule only moves its center here; height and radius keep their values
                // and are restored with it at weight 0.
                _capsuleCollider.center = new Vector3(0.0f, -0.7f, 0.0f);
            }
        }
        else if(weight == 0)
        {
            if(_boss)
            {
               _capsuleCollider.height = _cachedHeight;
               _capsuleCollider.radius = _cachedRadius;
               _capsuleCollider.center = _cachedCenter;
            }
            else
            {
                _col.size = _cachedSize;
                _col.center = _cachedCenter;
            }
        }
    }

	/// <summary>
	/// Hashed once for the class and shared by every instance.
	/// </summary>
	static int idleState = Animator.StringToHash("GroundLayer.Idle");
}
