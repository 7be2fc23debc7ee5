/*
 * Spins the object by _rotation degrees per second and sets turn while its z Euler angle is
 * strictly between 240 and 280; it never clears turn itself.
 */
using UnityEngine;

public class TutorialRotate : MonoBehaviour 
{
    [SerializeField]
    private Vector3 _rotation;

    public bool turn;

    private float _firstAngle = 240f;
    private float _secondAngle = 280f;

	void Update () 
    {
        transform.Rotate(_rotation * Time.deltaTime);

        if (transform.rotation.eulerAngles.z > _firstAngle)
        {
            if (transform.rotation.eulerAngles.z < _secondAngle)
            {
                turn = true;
            }
        }
	}
}
