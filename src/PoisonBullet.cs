/*
 * Moves a bullet forward at speed in its direction each physics step while weaving on a sine
 * offset, and destroys it once no camera renders it. A Cloud-state player reflects a reflectable
 * bullet once at double speed. Other players take damage, enemies with DamageRegistration are
 * hurt, and ground ends the bullet.
 */
using UnityEngine;

public class PoisonBullet : MonoBehaviour {

	public bool IsReflectable = true;
	public int direction = 1;

	private float speed = 2.5f;
	private float amplitudeY = 0.07f;
	private float t=0;
	private float y = 0;
	private float x = 0;
	private bool hasHitCloud = false;
	private PlayerDamageRegistration playerDamageReg;
	private new Renderer renderer;
	private int groundLayer;

	// Use this for initialization
	void Awake () {
		renderer = GetComponent<Renderer>();
		groundLayer = LayerMask.NameToLayer("Ground");
	}

	// Use this for initialization
	void Start () {
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
	}

	void FixedUpdate() {
		if(Time.timeScale > 0) {
			// Dividing by timeScale advances t in unscaled time; the guard avoids a zero division
			// and freezes the bullet while paused.
			t += Time.deltaTime/Time.timeScale;
			y = amplitudeY * Mathf.Sin(-7 * t);
			x = direction * Time.deltaTime * speed;
			// The sine value is added each step as an offset, so the path weaves as it travels.
			transform.localPosition += new Vector3(x, y, 0);
		}
		if(!renderer.isVisible) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		bool destroyObject = false;

		if(other.transform.tag == "Player") {
			if(PlayerControl.instance.currentState == PlayerControl.State.Cloud && IsReflectable && !hasHitCloud) {
				// After one reflection neither branch matches a Cloud player, so the bullet passes
				// through harmlessly.
				hasHitCloud = true;
				direction *= -1;
				speed *= 2;
			}
			else if(PlayerControl.instance.currentState != PlayerControl.State.Cloud || 
				(PlayerControl.instance.currentState == PlayerControl.State.Cloud && !IsReflectable)) {
				playerDamageReg.TakeDamage(other.transform.position - transform.position, true, 1, false);
				destroyObject = true;
			}

		} else if (other.transform.tag == "Enemy") {
			// Reflected bullets can damage other enemies this way.
			DamageRegistration damageReg = other.GetComponentInChildren<DamageRegistration>();

			if(damageReg) {
				damageReg.TakeDamage();
				destroyObject = true;
			}
		}
		else if(other.gameObject.layer == groundLayer) {
			destroyObject = true;
		}

		if(destroyObject) {
			Destroy(gameObject);
		}
	}
}
