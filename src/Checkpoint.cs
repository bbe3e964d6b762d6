/*
 * Sets the player's respawn point here when a Player-tagged collider enters.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D col) {
		if(col.gameObject.tag == "Player") {
			PlayerControl.instance.respawnPoint = transform.position;
		}
	}
}
