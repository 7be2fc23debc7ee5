/*
 * Turns the hatch about z once, over _openTime seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Swings open once, turning about z toward the side the rope pulls from (counterclockwise).
/// </summary>
public class Hatch : MonoBehaviour
{
    [SerializeField] private float _openAngle = 90f;
    [SerializeField] private float _openTime = 0.5f;

    private bool _opened;

    public void Open()
    {
        // Later calls do nothing, even while the first opening is still running.
        if (_opened)
        {
            return;
        }
        _opened = true;
        StartCoroutine(OpenRoutine());
    }

    IEnumerator OpenRoutine()
    {
        Vector3 startAngles = transform.eulerAngles;
        float t = 0f;
        while (t < _openTime)
        {
            t += Time.deltaTime;
            // The fraction is clamped to 1, so the last frame lands exactly on start + 90 degrees
            // with the defaults.
            float angle = startAngles.z + _openAngle * Mathf.Min(t / _openTime, 1f);
            transform.rotation = Quaternion.Euler(startAngles.x, startAngles.y, angle);
            yield return null;
        }
    }
}
