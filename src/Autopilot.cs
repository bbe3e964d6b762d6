/*
 * Moves the player automatically toward destinationPoint and then removes itself. Each frame it
 * finds the Player-tagged object and checks which movement component it carries: LiquidMovement,
 * IceMovement or CloudMovement. Until the player arrives, it pushes the player rightward and keeps
 * CFInput.ctrl disabled. On arrival it re-enables CFInput.ctrl, settles the player and destroys
 * its own gameObject.
 */
using UnityEngine;

public class Autopilot : MonoBehaviour {
	
	public Transform destinationPoint;
	/// <summary>
	/// Force is added only while horizontal velocity is at or below this, so speed levels off near
	/// it instead of growing each frame.
	/// </summary>
	public float maxVelocity = 5.0f;
	public float maxDistance = 0.5f;
	/// <summary>
	/// Scaled by Time.deltaTime, so the per-frame push is frame-rate independent; e.g. 300 * 0.016
	/// s gives about 4.8 per frame.
	/// </summary>
	public float moveSpeed = 300f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// A disabled collider turns the autopilot off entirely, and controls are left untouched.
		if(GetComponent<Collider2D>().enabled == false) return;

		GameObject player = GameObject.FindWithTag ("Player");

		if (player.GetComponent<LiquidMovement>()) {

			// The liquid form arrives once the jelly's central point is at or past the
			// destination's x.
			if(destinationPoint.position.x > player.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.transform.position.x)
			{
				if(player.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D.velocity.x <= maxVelocity)
				{
					player.GetComponent<LiquidMovement> ().m_JellySprite.AddForce((Vector3.right * moveSpeed * Time.deltaTime), false);
				}
				CFInput.ctrl.enabled = false;
			}
			else
			{
				CFInput.ctrl.enabled = true;
				Vector3 destination = destinationPoint.position;
				// Keeping the jelly's current height means only x snaps to the destination.
				destination.y = player.GetComponent<LiquidMovement> ().m_JellySprite.transform.position.y;
				player.GetComponent<LiquidMovement> ().m_JellySprite.SetPosition (destination, true);

				Destroy (this.gameObject);
			}
		}

		if (player.GetComponent<IceMovement>()) {

			if(destinationPoint.position.x > player.GetComponent<IceMovement>().GetComponent<Rigidbody2D>().transform.position.x)
			{
				if(player.GetComponent<IceMovement>().GetComponent<Rigidbody2D>().velocity.x <= maxVelocity)
				{
					player.GetComponent<IceMovement> ().GetComponent<Rigidbody2D>().AddForce(Vector3.right * moveSpeed * Time.deltaTime);
				}
				CFInput.ctrl.enabled = false;
			}
			else
			{
				CFInput.ctrl.enabled = true;
				// The ice form is stopped dead on arrival rather than repositioned.
				player.GetComponent<IceMovement> ().GetComponent<Rigidbody2D>().velocity = Vector2.zero;

				Destroy (this.gameObject);
			}
		}

		if (player.GetComponent<CloudMovement>()) {

			// The cloud form alone uses full distance against maxDistance, so both x and y must
			// come within it before arrival.
			if(Vector3.Distance(destinationPoint.position, player.GetComponent<CloudMovement>().GetComponent<Rigidbody2D>().transform.position) > maxDistance)
			{
				if(player.GetComponent<CloudMovement>().GetComponent<Rigidbody2D>().velocity.x <= maxVelocity)
				{
					player.GetComponent<CloudMovement> ().GetComponent<Rigidbody2D>().AddForce(Vector3.right * moveSpeed * Time.deltaTime);
				}
				CFInput.ctrl.enabled = false;
			}
			else
			{
				CFInput.ctrl.enabled = true;

				Destroy (this.gameObject);
			}
		}



	}

}
