/*
 * Handles player contact with the armor: a player in the Ice state breaks it, and any other state
 * takes one point of damage.
 */
using UnityEngine;

public class JuicyJawsArmor : MonoBehaviour {

	[SerializeField]
	private JuicyJaws juicyJawsScript;

	private PlayerDamageRegistration playerDamageReg;

	// Use this for initialization
	void Start () {
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag != "Player") {
			return;
		}

		if(PlayerControl.instance.currentState == PlayerControl.State.Ice) {
			juicyJawsScript.BreakArmor();
		}
		else {
			// The vector points from the armor to the player.
			playerDamageReg.TakeDamage(PlayerControl.instance.CurrentCharControl.Position - transform.position, true, 1, false);
		}
	}


}
