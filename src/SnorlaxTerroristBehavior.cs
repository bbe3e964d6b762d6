/*
 * Drives a walking bomber that moves in its facing direction while its animator is in the "Move"
 * state. Each Update checks a box in front of it, sets "IsPlayerDetected", and plays the attack
 * sound at most once per clip length while it is not moving. An animator state starts
 * LookForPlayer, which turns it twice one second apart. Touching a vulnerable player, ground, an
 * enemy, water or poison, or colliding with a powered-up player, calls Die, which spawns an
 * explosion at the bomb, raises SnorlaxDied and destroys the object at once.
 */
using UnityEngine;
using System.Collections;

public class SnorlaxTerroristBehavior : MonoBehaviour {

	/// <summary>
	/// JuicyJaws reuses this delegate for its own death event.
	/// </summary>
	public delegate void EnemyDied(GameObject enemy);

	public event EnemyDied SnorlaxDied;

	[SerializeField]
	private GameObject explosion;
	[SerializeField]
	private Transform bomb;
	[SerializeField]
	private Collider2D bodyCollider;
	[SerializeField]
	private GameObject smokeEffect;
	[SerializeField]
	private AudioClip attackSound;

	private ParticleSystem smokeParticles;
	[SerializeField]
	private float speed = 7;
	[HideInInspector]
	public Vector3 targetPosition;

	private Animator animator;
	private PlayerDamageRegistration playerDamageReg;
	/// <summary>
	/// Facing is the scale sign times this value, so a positive x scale means facing left.
	/// </summary>
	private int initialDirection = -1;
	private int groundLayer;
	private float attackDistance = 5;
	private bool soundPlaying = false;

	[HideInInspector]
	public int StartDirection = -1;

	/// <summary>
	/// Example: with scale.x 2 the getter returns -1; setting 1 makes newDirection -1, so scale.x
	/// becomes -2 and the getter returns 1. The setter needs the animator that Start assigns.
	/// </summary>
	public float direction {
		get {
			return Mathf.Sign(transform.localScale.x) * initialDirection;
		}
		set {
			float newDirection = Mathf.Sign(value) * initialDirection;
			if(Mathf.Sign(transform.localScale.x) == newDirection) {
				return;
			}
			transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * newDirection, transform.localScale.y, transform.localScale.z);
			animator.SetFloat("Direction", direction);
		}
	}

	void Start () {
		animator = GetComponent<Animator>();
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
		animator.SetFloat("Direction", direction);
		groundLayer = LayerMask.NameToLayer("Ground");

		smokeParticles = smokeEffect.GetComponent<ParticleSystem>();

		if(transform.localScale.x < 0) {

			Vector3 rotation = smokeEffect.transform.rotation.eulerAngles;
			// 540 - x is 180 - x modulo 360, mirroring the smoke for left-scaled placement, e.g.
			// 30 becomes 150.
			smokeEffect.transform.rotation = Quaternion.Euler(540 - rotation.x, rotation.y, rotation.z);

		}
		// Only 1 flips the facing; the default -1 keeps the scale as placed.
		if(StartDirection == 1) {
			direction = 1;
		}
	}

	void Update() {
		CheckForAttack();

		// Movement happens only while layer 0 plays the "Move" state.
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
			transform.position += Vector3.right * direction * Time.deltaTime * speed;
		}
	}

	private void CheckForAttack() {
		if(Debug.isDebugBuild) {
			Vector2 start = new Vector2(transform.position.x, bodyCollider.bounds.min.y);
			Debug.DrawLine(start, new Vector2(start.x + direction * attackDistance, start.y), Color.red, Time.deltaTime);
			start.y = bodyCollider.bounds.max.y + 0.5f;
			Debug.DrawLine(start, new Vector2(start.x + direction * attackDistance, start.y), Color.red, Time.deltaTime);
		}

		float playerDistance = PlayerControl.instance.CurrentCharControl.Position.x - transform.position.x;

		// Same test as JuicyJaws, but vertically the box runs from the body collider's bottom to
		// 0.5 above its top.
		bool playerInRange = (!playerDamageReg.IsInvulnerable || playerDamageReg.IsPoweredUp) &&
			(direction * playerDistance > 0 && Mathf.Abs(playerDistance) < attackDistance) &&
			bodyCollider.bounds.min.y < PlayerControl.instance.CurrentCharControl.Position.y &&
			PlayerControl.instance.CurrentCharControl.Position.y < bodyCollider.bounds.max.y + 0.5f;
		
		animator.SetBool("IsPlayerDetected", playerInRange);

		// soundPlaying blocks overlapping plays until PlayAttackSound clears it after the clip's
		// length.
		if(playerInRange && !soundPlaying) {
			if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
				soundPlaying = true;
				StartCoroutine(PlayAttackSound());
			}
		}
	}

	private IEnumerator PlayAttackSound() {
		AudioManager.Instance.SoundSource.PlayOneShot(attackSound, 0.5f);

		yield return new WaitForSeconds(attackSound.length);

		soundPlaying = false;
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Ground counts by tag or by the "Ground" layer.
		if((other.transform.tag == "Player" && !playerDamageReg.IsInvulnerable) ||
				(other.transform.tag == "Ground")|| other.gameObject.layer == groundLayer ||
				other.transform.tag == "Enemy"|| other.transform.tag == "Water" ||
				other.transform.tag == "Poison") {
			Die();
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.transform.tag == "Player" && playerDamageReg.IsPoweredUp) {
			Die();
		}
	}

	public void Die() {
		// Stops the sound coroutine and LookForPlayer before the object is removed.
		StopAllCoroutines();
		Instantiate(explosion, bomb.position, Quaternion.identity);
		if(SnorlaxDied != null) {
			SnorlaxDied(gameObject);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// After two seconds it faces its original direction again; the state behaviour stops it early
	/// on state exit.
	/// </summary>
	public IEnumerator LookForPlayer() {
		yield return new WaitForSeconds(1);
		direction *= -1;
		yield return new WaitForSeconds(1);
		direction *= -1;
	}

	/// <summary>
	/// Plays the particle system that Start cached from smokeEffect.
	/// </summary>
	public void StartSmoke() {
		smokeParticles.Play();
	}
}
