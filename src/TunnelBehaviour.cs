/*
 * Stops the liquid player from reforming while it is inside the trigger, and allows reforming
 * again once it leaves.
 */
using UnityEngine;

public class TunnelBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay2D(Collider2D other){
		
			if (other.gameObject.tag == "Player") {
				// The first Player-tagged object found by tag is used, not necessarily the
				// collider's own object, and it must carry LiquidMovement.
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				LiquidMovement jellyForm = (LiquidMovement)player.GetComponent (typeof(LiquidMovement));
				jellyForm.ReformDeny ();
			}
	
	}
	void OnTriggerExit2D(Collider2D other){
		
			if (other.gameObject.tag == "Player") {
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				LiquidMovement jellyForm = (LiquidMovement)player.GetComponent (typeof(LiquidMovement));
				// Exit undoes the denial that OnTriggerStay2D repeats on every physics step.
				jellyForm.ReformAllow ();
			}
		
	}
}
