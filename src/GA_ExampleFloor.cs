/*
 * Turns the floor red; any object named exactly "Ball" that hits it ends the game and is
 * destroyed.
 */
using UnityEngine;

public class GA_ExampleFloor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		renderer.material.color = Color.red;
	}
	
	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.name.Equals("Ball")){
			GA_ExampleHighScore.GameOver(collision.transform.position);
			Destroy(collision.gameObject);
		}
	}
}
