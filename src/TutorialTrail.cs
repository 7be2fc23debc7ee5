using UnityEngine;

/// <summary>
/// The swipe arrow: slides along its local x and stops at _endX, raising turn on arrival. It
/// waits there until it is put back (TutorialMirror moves it to x = -0.5).
/// </summary>
public class TutorialTrail : MonoBehaviour
{
    [SerializeField] private float _speed = 1.0f;
    [SerializeField] private float _endX = 0.5f;

    public bool turn;

    void Update()
    {
        if (transform.localPosition.x >= _endX)
        {
            return;
        }

        Vector3 position = transform.localPosition;
        position.x = Mathf.Min(position.x + _speed * Time.deltaTime, _endX);
        transform.localPosition = position;

        if (position.x >= _endX)
        {
            turn = true;
        }
    }
}
