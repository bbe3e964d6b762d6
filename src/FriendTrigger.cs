/*
 * On the first Player contact, makes target's Rigidbody2D non-kinematic, then removes this
 * trigger.
 */
using UnityEngine;

public class FriendTrigger : MonoBehaviour {
	public GameObject target;
	private bool done;

	private void OnTriggerEnter2D(Collider2D other){
		if(other.transform.tag == "Player" && !done){
			target.GetComponent<Rigidbody2D>().isKinematic = false;
			done = true;
			Destroy(gameObject);
		}
	}
}
