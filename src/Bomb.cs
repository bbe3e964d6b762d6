using UnityEngine;

public class Bomb : MonoBehaviour {
	[SerializeField]
	private GameObject explosion;
	private PlayerDamageRegistration playerDamageReg;

	void Start() {
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Explodes on a vulnerable player, ground, or any enemy other than a Bomberpunk (spawned
		// ones are named "Bomberpunk(Clone)") so it does not blow up on its thrower.
		if ((other.transform.tag == "Player" && !playerDamageReg.IsInvulnerable)
		    || (other.transform.tag == "Ground")
		    || (other.transform.tag == "Enemy" && !other.transform.name.StartsWith("Bomberpunk"))) {
			Die();
		}
	}

	private void Die() {
		Instantiate(explosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
