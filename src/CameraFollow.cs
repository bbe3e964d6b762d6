using UnityEngine;

/// <summary>
/// Older design, on the main camera: follows the current player form and carries the water meter,
/// the friend pickups and the furthest respawn point. An empty meter kills the form; Death then
/// calls RespawnPlayer when its timer ends.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public Transform target;
	public float smooth = 5f;
	// Full at 100.
	public float waterAmount = 100f;
	// Added by each AddWater call, which a fountain makes every physics step.
	public float waterRenewAmount = 0.5f;
	[HideInInspector]
	public int pickUpAmount;
	[HideInInspector]
	public Vector3 FurthestRespawnPoint;

	// Use this for initialization
	void Start () {
		if(target == null && GameObject.FindWithTag("Player"))
			target = GameObject.FindWithTag("Player").transform;

		// Until a RespawnPoint is touched, the form respawns where it started.
		if(target)
			FurthestRespawnPoint = target.position;
	}

	/// <summary>
	/// Eases toward the target on x and y and keeps its own z.
	/// </summary>
	void LateUpdate () {
		if(!target)
			return;

		float x = Mathf.Lerp(transform.position.x, target.position.x, Time.deltaTime * smooth);
		float y = Mathf.Lerp(transform.position.y, target.position.y, Time.deltaTime * smooth);
		transform.position = new Vector3(x, y, transform.position.z);
	}

	public void SwitchTarget1 (Transform newTarget) {
		target = newTarget;
	}

	public void AddWater () {
		waterAmount = Mathf.Min(waterAmount + waterRenewAmount, 100f);
	}

	/// <summary>
	/// At empty the target's Death.Die runs, which also fills the meter again.
	/// </summary>
	public void ReduceWater (int amount) {
		waterAmount -= amount;
		if(waterAmount <= 0) {
			waterAmount = 0;
			target.GetComponent<Death>().Die();
		}
	}

	public void AddFriendPickUp () {
		pickUpAmount++;
	}

	/// <summary>
	/// Puts the target at FurthestRespawnPoint and undoes what Death.Die did: the form is shown,
	/// its body moves again and the controls are back.
	/// </summary>
	public void RespawnPlayer () {
		LiquidMovement liquid = target.GetComponent<LiquidMovement>();
		if(liquid) {
			// The jelly's body is its central point, so all its points are moved together.
			liquid.m_JellySprite.SetPosition(FurthestRespawnPoint, true);
			liquid.m_JellySprite.CentralPoint.Body2D.isKinematic = false;
		} else {
			target.position = FurthestRespawnPoint;
			target.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			target.GetComponent<Rigidbody2D>().isKinematic = false;
		}
		target.GetComponent<Renderer>().enabled = true;

		if(CFInput.ctrl != null)
			CFInput.ctrl.enabled = true;
	}
}
