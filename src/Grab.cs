using UnityEngine;

/// <summary>
/// Older player: the "Grab" button picks up a touched "Pickable" object and holds it at the
/// crosshair, holdDistance in front of the player, and puts it into the main camera's Inventory. The
/// button again, or DropItemOnStateChange, lets it go and takes it out.
/// </summary>
public class Grab : MonoBehaviour {

	public float holdDistance = 1f;
	[HideInInspector]
	public bool hasAlreadyAnObject;
	[HideInInspector]
	public Vector3 crosshairPosition3D;

	private GameObject touchedObject;
	private GameObject heldObject;
	private float facingDirection = 1f;

	// Update is called once per frame
	void Update () {
		// Faces the way the last horizontal input pointed, touch and keyboard together.
		float horizontal = CFInput.GetAxis("Horizontal") + Input.GetAxis("Horizontal");
		if(horizontal != 0)
			facingDirection = Mathf.Sign(horizontal);
		crosshairPosition3D = transform.position + Vector3.right * facingDirection * holdDistance;

		if(CFInput.GetButtonDown("Grab") || Input.GetButtonDown("Grab")) {
			if(hasAlreadyAnObject)
				DropItemOnStateChange();
			else if(touchedObject)
				PickUp(touchedObject);
		}

		if(hasAlreadyAnObject && heldObject)
			heldObject.transform.position = crosshairPosition3D;
	}

	void PickUp (GameObject item) {
		heldObject = item;
		hasAlreadyAnObject = true;
		Camera.main.GetComponent<Inventory>().AddItem(item);
		// Held objects are carried, not pushed around by physics.
		if(heldObject.GetComponent<Rigidbody2D>())
			heldObject.GetComponent<Rigidbody2D>().isKinematic = true;
	}

	public void DropItemOnStateChange () {
		if(heldObject && heldObject.GetComponent<Rigidbody2D>())
			heldObject.GetComponent<Rigidbody2D>().isKinematic = false;
		Camera.main.GetComponent<Inventory>().RemoveItem(heldObject);
		heldObject = null;
		hasAlreadyAnObject = false;
	}

	void OnCollisionEnter2D (Collision2D col) {
		if(col.gameObject.tag == "Pickable")
			touchedObject = col.gameObject;
	}

	void OnCollisionExit2D (Collision2D col) {
		if(col.gameObject == touchedObject)
			touchedObject = null;
	}

	// The jelly form's bodies report their contacts through the JellySprite.
	void OnJellyCollisionEnter2D (JellySprite.JellyCollision2D col) {
		if(col.Collision2D.gameObject.tag == "Pickable")
			touchedObject = col.Collision2D.gameObject;
	}

	void OnJellyCollisionExit2D (JellySprite.JellyCollision2D col) {
		if(col.Collision2D.gameObject == touchedObject)
			touchedObject = null;
	}
}
