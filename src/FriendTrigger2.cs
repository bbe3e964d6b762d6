/*
 * On the first Player contact, hides target, shows target2 and its path, destroys the objects
 * named Dialog1 and Dialog2, then removes this trigger.
 */
using UnityEngine;

public class FriendTrigger2 : MonoBehaviour {
	public GameObject target;
	public GameObject target2;
	public GameObject target2Path;
	private bool done;

	private void OnTriggerEnter2D(Collider2D other){
		if(other.transform.tag == "Player" && !done){
			target.SetActive(false);
			target2.SetActive(true);
			target2Path.SetActive(true);
			done = true;
			Destroy(GameObject.Find("Dialog1"));
			Destroy(GameObject.Find ("Dialog2"));
			Destroy(gameObject);
		}
	}
}
