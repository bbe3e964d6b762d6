/*
 * For totalDuration seconds, spawns particleEffect above the main camera at random intervals and
 * gives each spawned object a FireballMover. After that time this object destroys itself five
 * seconds later.
 */
using UnityEngine;

public class FireballSpawner : MonoBehaviour
{
	public GameObject particleEffect;
	float timer = 0;
	public float totalDuration = 20f;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		totalDuration -= Time.deltaTime;
		if (totalDuration > 0) {
			timer -= Time.deltaTime;
			if (timer < 0) {
				// The integer overload of Random.Range gives offsets from -5 to 4.
				Vector3 pos = new Vector3 (Camera.main.transform.position.x + Random.Range (-5, 5), Camera.main.transform.position.y + 5, 0);
				GameObject flames = Instantiate (particleEffect, pos, Quaternion.identity);
				flames.AddComponent<FireballMover> ();
				// timer starts at 0, so the first spawn happens on the first frame; each later one
				// follows after 0.2 to 2 seconds.
				timer = Random.Range (0.2f, 2f);
			}
		} else {
			Destroy (gameObject, 5f);
		}
	}
}
