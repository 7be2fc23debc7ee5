using UnityEngine;

/// <summary>
/// A MOVETOWARDSY sock walks along x in directionX; a STATIONARY one stays put.
/// </summary>
public class WormBehavior : MonoBehaviour
{
    public enum WormType
    {
        STATIONARY,
        MOVETOWARDSY
    }

    public enum DirectionX
    {
        LEFT,
        RIGHT
    }

    public WormType type;
    public DirectionX directionX;

    [SerializeField] private float _speed = 1.0f;

    void Update()
    {
        if (type == WormType.MOVETOWARDSY)
        {
            if (directionX == DirectionX.RIGHT)
            {
                transform.position += Vector3.right * _speed * Time.deltaTime;
            }
            else
            {
                transform.position += Vector3.left * _speed * Time.deltaTime;
            }
        }
    }
}
