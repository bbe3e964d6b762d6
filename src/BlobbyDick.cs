/*
 * An enemy that waits until the player stands in a rectangle above its zone, then slides toward
 * the player while growling and bites if the player is still there after chargeDelay seconds.
 * Three coroutines pass control in a loop: WaitForPlayer starts FollowPlayer, which starts Rest
 * after a bite or WaitForPlayer again if the player left, and Rest restarts WaitForPlayer after
 * three seconds.
 */
using UnityEngine;
using System.Collections;

public class BlobbyDick : MonoBehaviour {
	[SerializeField]
	private Transform patrolArea;
	[SerializeField]
	private Transform shadow;
	[SerializeField]
	private AudioClip biteSound;
	[SerializeField]
	private AudioClip growlSound;
	private Animator animator;
	private PlayerDamageRegistration playerDamageReg;
	private Vector3 areaRightLimit, areaLeftLimit;
	[SerializeField]
	private float speed = 3;
	[SerializeField]
	private float chargeDelay = 2f;
	private float attackDistance = 4.5f;
	private bool growlingAllowed = true;

	void Awake() {
		animator = GetComponent<Animator> ();
		// The two transforms can be placed either way round; ordering them by x lets the range
		// test use left < x < right. Both limits take patrolArea's height.
		if (shadow.position.x > patrolArea.position.x) {
			areaRightLimit = new Vector3(shadow.position.x, patrolArea.position.y, 0);
			areaLeftLimit = new Vector3(patrolArea.position.x, patrolArea.position.y, 0);
		} else {
			areaRightLimit = new Vector3(patrolArea.position.x, patrolArea.position.y, 0);
			areaLeftLimit = new Vector3 (shadow.position.x, patrolArea.position.y, 0);
		}
	}

	void Start() {
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
		StartCoroutine(WaitForPlayer());
	}

	private bool IsPlayerInRange() {
		if( Debug.isDebugBuild ) {
			Debug.DrawLine( areaRightLimit, new Vector2( areaRightLimit.x, areaRightLimit.y + attackDistance ), Color.red, Time.deltaTime );
			Debug.DrawLine( areaLeftLimit, new Vector2( areaLeftLimit.x, areaRightLimit.y + attackDistance ), Color.red, Time.deltaTime );
		}
					
		var playerPosition = PlayerControl.instance.CurrentCharControl.Position;
		// In range means attackable, between the limits in x, and up to attackDistance above the
		// zone's height; with the zone at y 0, a player at y 3 counts and one at y 5 does not.
		return (!playerDamageReg.IsInvulnerable || playerDamageReg.IsPoweredUp)
			&& areaLeftLimit.x < playerPosition.x && playerPosition.x < areaRightLimit.x
			&& areaRightLimit.y < playerPosition.y && playerPosition.y < areaRightLimit.y + attackDistance;
	}

	IEnumerator WaitForPlayer() {
		bool isPlayerInRange = false;

		animator.SetBool("IsPlayerDetected", false);
		while (!isPlayerInRange) {
			yield return null;
			isPlayerInRange = IsPlayerInRange();
		}
		animator.SetBool("IsPlayerDetected", true);
		StartCoroutine(FollowPlayer());
	}

	IEnumerator FollowPlayer() {
		float chargedTimer = 0f;
		bool isPlayerInRange = true;

		// Ends when the player leaves or chargeDelay seconds pass; the step toward the player
		// still happens on the frame range is lost.
		while (isPlayerInRange && chargedTimer < chargeDelay) {
			yield return null;
			isPlayerInRange = IsPlayerInRange();
			chargedTimer += Time.deltaTime;

			// move towards player
			float x = Mathf.MoveTowards(transform.position.x, PlayerControl.instance.CurrentCharControl.Position.x, Time.deltaTime * speed);
			transform.position = new Vector3(x, transform.position.y, transform.position.z);

			// play growl
			if (growlingAllowed) {
				// Cleared here and set back by PlaySound once the growl clip has finished, so
				// growls do not overlap.
				growlingAllowed = false;
				StartCoroutine(PlaySound(0, growlSound));
			}
		}

		if (isPlayerInRange) {
			growlingAllowed = false;
			// The bite sound comes one second after the Attack trigger.
			StartCoroutine(PlaySound(1, biteSound));
			animator.SetTrigger("Attack");
			StartCoroutine(Rest());
		} else {
			StartCoroutine(WaitForPlayer());
		}
	}


	IEnumerator PlaySound(float delay, AudioClip sound) {
		yield return new WaitForSeconds(delay);
		AudioManager.Instance.SoundSource.PlayOneShot(sound, 0.1f);
		if (sound == growlSound) {
			yield return new WaitForSeconds(sound.length);
			growlingAllowed = true;
		}
	}

	IEnumerator Rest() {
		float restTimer = 0f;
		float restTime = 3f;
		growlingAllowed = true;
		animator.SetBool("IsPlayerDetected", false);
		while (restTimer < restTime) {
			yield return null;
			restTimer += Time.deltaTime;
		}
		StartCoroutine(WaitForPlayer());
	}

}
