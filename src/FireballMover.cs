/*
 * Moves its object down and left at 1 and 2 units per second while y is above 0, then destroys it
 * after two seconds.
 */
using UnityEngine;

public class FireballMover : MonoBehaviour
{
	float xSpeed = -1f;
	float ySpeed = -2f;
	
	// Update is called once per frame
	void Update ()
	{
		if (transform.position.y > 0) {
			transform.Translate (new Vector3 (xSpeed * Time.deltaTime, ySpeed * Time.deltaTime, 0f));
		} else {
			Destroy (gameObject, 2f);
		}
	}
}
