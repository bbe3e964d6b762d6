/*
 * Drives an ambush enemy whose idle animator state starts WaitForPlayer, which polls each frame
 * until the player enters a zone above its body, or below it when the object is flipped
 * vertically. It then turns to face the player, fires the "Attack" trigger, plays its sound and
 * starts LookAround, which turns it once after two seconds and then waits one more. Contact with
 * an Ice-state or powered-up player, or a LaserDeath call, disables its collider, plays "Die" and
 * destroys it after one second.
 */
using System.Collections;
using UnityEngine;

public class Ostrichman : MonoBehaviour {

	[SerializeField]
	private AudioClip attackSound;

	private Animator animator;
	private PlayerDamageRegistration playerDamageReg;

	private float direction {
		get {
			return Mathf.Sign(transform.localScale.x);
		}
		set {
			float newDirection = Mathf.Sign(value);
			if(Mathf.Sign(transform.localScale.x) == newDirection) {
				return;
			}
			transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * newDirection, transform.localScale.y, transform.localScale.z);
		}
	}
	private float height = 0.8f;
	private float attackDistance = 2;
	private float verDirection = 1;

	private void Awake () {
		animator = GetComponent<Animator>();
		// A negative y scale, meaning the enemy is placed upside down, moves the detection zone
		// below the body.
		verDirection = Mathf.Sign(transform.localScale.y);
	}

	private void Start() {
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
	}

	private bool IsPlayerInRange() {
		// An invulnerable player is ignored unless powered up.
		if(playerDamageReg.IsInvulnerable && !playerDamageReg.IsPoweredUp) {
			return false;
		}

		Vector3 pos = transform.position;

		if(Debug.isDebugBuild) {
			float x = pos.x - attackDistance;
			float y = pos.y + height * verDirection;
			Debug.DrawLine(new Vector2(x, y), new Vector2(x, y + attackDistance * verDirection), Color.red, Time.deltaTime);
			x = pos.x + attackDistance;
			Debug.DrawLine(new Vector2(x, y), new Vector2(x, y + attackDistance * verDirection), Color.red, Time.deltaTime);
		}

		Vector3 playerPos = PlayerControl.instance.CurrentCharControl.Position;
		// With pos.y 0, height 0.8 and attackDistance 2, the zone spans 0.8 to 2.8 upright or -2.8
		// to -0.8 flipped; horizontally it covers ±2 on both sides whatever the facing.
		float vertMin = verDirection > 0 ? pos.y + height : pos.y - height - attackDistance;
		float vertMax = verDirection > 0 ? pos.y + height + attackDistance : pos.y - height;

		return (vertMin < playerPos.y && playerPos.y < vertMax &&
		pos.x - attackDistance < playerPos.x && playerPos.x < pos.x + attackDistance);
	}

	public IEnumerator WaitForPlayer() {
		while(!IsPlayerInRange()) {
			yield return null;
		}

		// A negative product means the player is behind, so it turns first.
		if((PlayerControl.instance.CurrentCharControl.Position.x - transform.position.x) * direction < 0) {
			direction *= -1;
		}

		animator.SetTrigger("Attack");
		AudioManager.Instance.SoundSource.PlayOneShot(attackSound);

		StartCoroutine(LookAround());
	}

	private IEnumerator LookAround() {
		float lookTime = 2;
		float lookTimer = 0;

		while(lookTimer < lookTime) {
			yield return null;
			lookTimer += Time.deltaTime;
		}

		direction *= -1;
		lookTimer = 0;
		lookTime = 1;

		while(lookTimer < lookTime) {
			yield return null;
			lookTimer += Time.deltaTime;
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag != "Player") {
			return;
		}

		if(PlayerControl.instance.currentState == PlayerControl.State.Ice || playerDamageReg.IsPoweredUp) {
			// GetComponentInChildren also searches this object and returns the first collider
			// found.
			GetComponentInChildren<Collider2D>().enabled = false;
			animator.SetTrigger("Die");
			Destroy(gameObject, 1);
		}
	}

	public void LaserDeath() {
		GetComponentInChildren<Collider2D>().enabled = false;
		animator.SetTrigger("Die");
		Destroy(gameObject, 1);
	}
}
