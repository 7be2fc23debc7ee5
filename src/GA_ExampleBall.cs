using UnityEngine;

public class GA_ExampleBall : MonoBehaviour {
	public float Speed = 1;

	// Use this for initialization
	void Start () {
		rigidbody.velocity = new Vector3(Random.value*0.2f-0.1f,-1,0)*Speed;
	}
	
	// Update is called once per frame
	void Update () {
		rigidbody.AddForce(new Vector3(0,-0.0001f,0));
		// Keeps speed fixed at Speed; a zero velocity normalises to zero, and the ball stays
		// stopped.
		rigidbody.velocity = rigidbody.velocity.normalized * Speed;
	}
}
