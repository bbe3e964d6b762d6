/*
 * Kills the owning JuicyJaws when its trigger meets water reference points, explosion clones,
 * poison or water.
 */
using UnityEngine;

public class JuicyJawsDamageReg : MonoBehaviour {

	[SerializeField]
	private JuicyJaws juicyJawsScript;

	void OnTriggerEnter2D(Collider2D other) {
		if ((other.transform.tag == "Player" && (other.transform.name.StartsWith("Water Ref Point")))
		    || (other.transform.tag == "Enemy" && other.transform.name == "Explosion(Clone)")
		    || (other.transform.tag == "Poison")
		    || (other.transform.tag == "Water")
		    || (other.transform.name == "PoisonBullet")) {
			
			// Disabling the collider stops more trigger hits from calling Die.
			GetComponent<Collider2D>().enabled = false;
			juicyJawsScript.Die();
		}
	}
}
