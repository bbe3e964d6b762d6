/*
 * Each frame casts a laser from a child start point in one of four fixed directions, draws it with
 * a LineRenderer and puts the burn particles at its end. When the first hit is an object named
 * Phrost, a second cast bends off it: horizontal beams turn upward at a slope set by the hit
 * distance, and vertical beams turn sideways. Layer 24 hits go to KillEnemy and layer 26 hits to
 * MatterReader.LaserRead. Holding the beam on Whisper for 3 seconds gives a float burst, and
 * holding it on another Player-tagged object for 2 seconds enables mega jumps. killingCoolDown
 * allows at most one kill per second.
 */
using UnityEngine;

public class LazorTest : MonoBehaviour
{
	public enum LaserDirection
	{
		UP,
		DOWN,
		LEFT,
		RIGHT
	}

	public LaserDirection laserDirection;
	private LineRenderer laserLine;
	private Vector2 startPoint;
	private Vector2 firstTarget;
	private Vector2 rfStartPoint;
	private Vector2 rfEndPoint;

	public GameObject laserBurnParticles;

	public float maxLaserLength = 20f;
	public LayerMask hitMask;
	public LayerMask reflectedHitMask;
	public float distanceFor90Degrees = 5f;

	private float killingCoolDown = 0;

	private float burstingTimer = 3f;
	private float megaJumpTimer = 2f;

	// Use this for initialization
	void Start ()
	{
		laserLine = GetComponent<LineRenderer> ();

		// Child 0 must exist. Its position is read once here, so moving the laser after Start does
		// not move the beam.
		GameObject laserStartPoint = transform.GetChild (0).gameObject;

		startPoint = laserStartPoint.transform.position;

		switch (laserDirection) {
		case LaserDirection.UP:
			// The unobstructed beam always ends maxLaserLength away from the start point in the
			// chosen direction.
			firstTarget = new Vector2 (startPoint.x, startPoint.y + maxLaserLength);
			laserStartPoint.transform.localEulerAngles = new Vector3 (0, 0, -90);
			break;

		case LaserDirection.DOWN:
			firstTarget = new Vector2 (startPoint.x, startPoint.y - maxLaserLength);
			laserStartPoint.transform.localEulerAngles = new Vector3 (0, 0, 90);
			break;

		case LaserDirection.LEFT:
			firstTarget = new Vector2 (startPoint.x - maxLaserLength, startPoint.y);
			laserStartPoint.transform.localEulerAngles = new Vector3 (0, 0, 0);
			break;

		case LaserDirection.RIGHT:
			firstTarget = new Vector2 (startPoint.x + maxLaserLength, startPoint.y);
			laserStartPoint.transform.localEulerAngles = new Vector3 (0, 0, 180);
			break;
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (killingCoolDown > 0)
			killingCoolDown -= Time.deltaTime;

		// Linecast returns the first collider on hitMask along the beam.
		RaycastHit2D hit = Physics2D.Linecast (startPoint, firstTarget, hitMask);

		if (hit && hit.transform.name == "Phrost") {
			
			switch (laserDirection) {
			case LaserDirection.LEFT:
				// Horizontal beams reflect from Phrost's x at the hit height and always rise
				// maxLaserLength.
				rfStartPoint = new Vector2 (hit.transform.position.x, hit.point.y);
				// LEFT and RIGHT use inverse ratios, so a hit at distanceFor90Degrees gives end x
				// equal to Phrost's x (straight up); at distance 10 with 5, LEFT ends half a beam
				// length left of Phrost and RIGHT a whole one right of it.
				rfEndPoint = new Vector2 (hit.transform.position.x + (distanceFor90Degrees / hit.distance - 1) * maxLaserLength, hit.point.y + maxLaserLength);
				break;

			case LaserDirection.RIGHT:
				rfStartPoint = new Vector2 (hit.transform.position.x, hit.point.y);
				rfEndPoint = new Vector2 (hit.transform.position.x + (hit.distance / distanceFor90Degrees - 1) * maxLaserLength, hit.point.y + maxLaserLength);
				break;

			case LaserDirection.UP:
				// Vertical beams reflect sideways at Phrost's y, toward the side of its centre the
				// beam struck; a hit exactly at the centre goes left.
				rfStartPoint = new Vector2 (hit.point.x, hit.transform.position.y);
				if (hit.point.x > hit.transform.position.x) {
					rfEndPoint = new Vector2 (hit.transform.position.x + maxLaserLength, hit.transform.position.y);
				} else {
					rfEndPoint = new Vector2 (hit.transform.position.x - maxLaserLength, hit.transform.position.y);
				}
				break;

			case LaserDirection.DOWN:
				rfStartPoint = new Vector2 (hit.point.x, hit.transform.position.y);
				if (hit.point.x > hit.transform.position.x) {
					rfEndPoint = new Vector2 (hit.transform.position.x + maxLaserLength, hit.transform.position.y);
				} else {
					rfEndPoint = new Vector2 (hit.transform.position.x - maxLaserLength, hit.transform.position.y);
				}
				break;
			}

			// The reflected segment uses its own mask, reflectedHitMask.
			RaycastHit2D newHit = Physics2D.Linecast (rfStartPoint, rfEndPoint, reflectedHitMask);

		
				// The first four points go over the incoming segment twice; point 4, set below, is
				// the reflected end.
				laserLine.SetVertexCount (5);
				laserLine.SetPosition (0, startPoint);
				laserLine.SetPosition (1, rfStartPoint);
				laserLine.SetPosition (2, startPoint);
				laserLine.SetPosition (3, rfStartPoint);
			
			if (newHit) {
				laserLine.SetPosition (4, newHit.point);
				laserBurnParticles.transform.position = newHit.point;

				// The cooldown in KillEnemy also covers reflected kills.
				if (newHit.transform.gameObject.layer == 24) {
					KillEnemy (newHit.transform);
				} else if (newHit.transform.gameObject.layer == 26) {
					newHit.transform.GetComponent<MatterReader> ().LaserRead ();
				}
			}
			else {
				laserLine.SetPosition (4, rfEndPoint);
				laserBurnParticles.transform.position = rfEndPoint;
			}
		} else if (!hit) {

			laserLine.SetVertexCount (2);
			laserLine.SetPosition (0, startPoint);
			laserLine.SetPosition (1, firstTarget);
			laserBurnParticles.transform.position = firstTarget;
			// Timers are reset only when they have moved from their start values of 3 and 2.
			if (burstingTimer != 3 || megaJumpTimer != 2)
				ResetTimer ();
		} else {
			
			laserLine.SetVertexCount (2);
			laserLine.SetPosition (0, startPoint);
			laserLine.SetPosition (1, hit.point);
			laserBurnParticles.transform.position = hit.point;
			if (hit.transform.name == "Whisper") {
				PrepareToBurst ();
			} else if (hit.transform.tag == "Player" && hit.transform.name != "Whisper" && hit.transform.name != "Phrost") {
				PrepareMegaJump ();
			} else if (hit.transform.gameObject.layer == 24) {
				KillEnemy (hit.transform);
			} else if (hit.transform.gameObject.layer == 26) {
				hit.transform.GetComponent<MatterReader> ().LaserRead ();
			} else if (burstingTimer != 3 || megaJumpTimer != 2) {
				ResetTimer ();
			}
		}
	}

	void KillEnemy (Transform enemyTransform)
	{
		// The Bulbee and SnorlaxFromPieces checks are separate ifs, so those objects still reach
		// the chain below in the same call.
		if (killingCoolDown <= 0) {
			if (enemyTransform.name == "Bulbee") {
				enemyTransform.GetComponent<Bulbee> ().Die ();
				killingCoolDown = 1f;
			}

			if (enemyTransform.name == "SnorlaxFromPieces") {
				enemyTransform.GetComponent<SnorlaxTerroristBehavior> ().Die ();
				killingCoolDown = 1f;
			}
		
			if (enemyTransform.name == "Ostrichman") {
				enemyTransform.GetComponent<Ostrichman> ().LaserDeath ();
				killingCoolDown = 1f;
			} else if (enemyTransform.GetComponentInChildren<DamageRegistration> ()) {
				enemyTransform.GetComponentInChildren<DamageRegistration> ().TakeDamage ();
				killingCoolDown = 1f;
			} else if (enemyTransform.GetComponent<BulbeeDamageReg> ()) {
				// BulbeeDamageReg sits on a child, so Die is called on the parent's Bulbee.
				enemyTransform.parent.GetComponent<Bulbee> ().Die ();
				killingCoolDown = 1f;
			}
		}
	}

	void PrepareToBurst ()
	{
		// Counts down only on frames when the beam is on Whisper; 3 seconds in total trigger the
		// burst.
		burstingTimer -= Time.deltaTime;
		if (burstingTimer <= 0) {
			// Drag drops to 1 for the upward push, and StopBurstFloat sets it to 6 one second
			// later.
			PlayerControl.instance.whisperScript.rigidbody.drag = 1;
			PlayerControl.instance.whisperScript.rigidbody.AddForce (Vector2.up * 125);

			Invoke ("StopBurstFloat", 1);

			ResetTimer ();
		}
	}

	void PrepareMegaJump ()
	{
		megaJumpTimer -= Time.deltaTime;
		// megaJumpTimer is not reset here, so while the beam stays on, each frame restarts the
		// 6-second window; mega jumps end 6 seconds after the beam leaves.
		if (megaJumpTimer <= 0) {
			PlayerControl.instance.whalterScript.CanMegaJump = true;
			CancelInvoke ("CancelMegaJumps");
			Invoke ("CancelMegaJumps", 6);
		}
	}

	void ResetTimer ()
	{
		// These are the start values that Update compares against before calling this.
		burstingTimer = 3;
		megaJumpTimer = 2;
	}

	void StopBurstFloat ()
	{
		PlayerControl.instance.whisperScript.rigidbody.drag = 6;
	}

	void CancelMegaJumps ()
	{
		PlayerControl.instance.whalterScript.CanMegaJump = false;
	}
}
