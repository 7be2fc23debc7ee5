/*
 * Drives a rigidbody sideways from the Horizontal axis, matching a target x velocity of axis times
 * Speed.
 */
using UnityEngine;

public class GA_ExampleController : MonoBehaviour {
	public float Speed = 1;
	public float MaxVelocityChange = 10.0f;

	// Update is called once per frame
	void Update () {
		Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"),0,0);
		targetVelocity *= Speed;

		Vector3 velocity = rigidbody.velocity;
		// Example: Speed 1, axis 1, current x velocity -15 gives a change of 16, which is clamped
		// to 10.
		Vector3 velocityChange = (targetVelocity - velocity);

		velocityChange.x = Mathf.Clamp(velocityChange.x, -MaxVelocityChange, MaxVelocityChange);
		velocityChange.y = 0;
		velocityChange.z = 0;

		// VelocityChange applies the change directly, ignoring mass.
		rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
	}
}
