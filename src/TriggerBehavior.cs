using UnityEngine;

/// <summary>
/// The Fear jumps from where it enters this trigger to _endPoint, arcing by _controlPoint.
/// TheFearMovement clears isTriggered when it lands.
/// </summary>
public class TriggerBehavior : MonoBehaviour
{
    [SerializeField] private Transform _controlPoint;
    [SerializeField] private Transform _endPoint;
    [SerializeField] private float _jumpDuration = 1.0f;

    public bool isTriggered;

    public float JumpDuration
    {
        get { return _jumpDuration; }
    }

    void OnTriggerEnter(Collider col)
    {
        if (!isTriggered && col.gameObject == TheFear.Instance.gameObject)
        {
            isTriggered = true;
            TheFear.Instance.GetComponent<TheFearMovement>().Jump(TheFear.Instance.transform.position, _controlPoint.position, _endPoint.position, this);
        }
    }
}
