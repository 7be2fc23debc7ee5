using UnityEngine;

/// <summary>
/// A cone of light from this transform along its right (x) axis, _range long and _angle degrees
/// wide in all (half of it either side of the axis). LightSourceManager knows it while it is
/// enabled on an active object.
/// </summary>
public class LightSource : MonoBehaviour
{
    [SerializeField] private float _range = 5.0f;
    [SerializeField] private float _angle = 45.0f;

    void OnEnable()
    {
        LightSourceManager.Add(this);
    }

    void OnDisable()
    {
        LightSourceManager.Remove(this);
    }

    public bool Contains(Vector3 point)
    {
        Vector3 toPoint = point - transform.position;
        // Within half the angle of the axis: the cosine between them is at least cos(_angle / 2).
        return toPoint.magnitude <= _range
            && Vector3.Dot(transform.right, toPoint.normalized) >= Mathf.Cos(_angle / 2 * Mathf.Deg2Rad);
    }
}
