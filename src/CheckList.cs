/*
 * Tracks a tutorial checklist. Each frame it turns on the move, jump, grab and state checkmarks
 * when it sees the matching input or condition. Once all four are active, it enables the target's
 * BoxCollider2D, shows checksDone and removes this component.
 */
using UnityEngine;


public class CheckList : MonoBehaviour {

	public GameObject checkMove;
	public GameObject checkJump;
	public GameObject checkGrab;
	public GameObject checkState;
	public GameObject checksDone;
	public GameObject player;
	public GameObject targetCollider;
	private bool colliderEnabled = false;

	// Update is called once per frame
	private void Update() {
		if(Input.GetAxis("Horizontal") != 0 || CFInput.GetAxisRaw("Horizontal") != 0)
			checkMove.SetActive(true);

		if((CFInput.GetButtonDown("Jump") || Input.GetButtonDown("Jump"))) {
			if(GameObject.Find("JellySprite") || GameObject.Find("JellySprite(Clone)")) {
				// A jump only counts if, in the frame the button goes down, an object named
				// JellySprite or JellySprite(Clone) exists and its LiquidMovement says it is no
				// longer grounded.
				if(GameObject.Find("JellySprite") && !GameObject.Find("JellySprite").GetComponent<LiquidMovement>().isGrounded)
					checkJump.SetActive(true);
				else if(GameObject.Find("JellySprite(Clone)") && !GameObject.Find("JellySprite(Clone)").GetComponent<LiquidMovement>().isGrounded)
					checkJump.SetActive(true);
			}
		}

		// This is set once the player reference reads as null, which in Unity also happens after
		// the referenced object has been destroyed.
		if(player == null && !checkState.activeSelf)
			checkState.SetActive(true);

		if(CFInput.GetButtonDown("Grab") || Input.GetButtonDown("Grab"))
			checkGrab.SetActive(true);

		if(!colliderEnabled && checkMove.activeSelf && checkJump.activeSelf && checkGrab.activeSelf && checkState.activeSelf) {
			targetCollider.GetComponent<BoxCollider2D>().enabled = true;
			colliderEnabled = true;
			checksDone.SetActive(true);
			// Destroy script
			Destroy(this);
		}
	}
}
