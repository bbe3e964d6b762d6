/*
 * Drives an armored enemy that guards a zone in front of itself and changes behaviour once its
 * armor is gone. Start launches CheckForAttack, which runs once per frame until Die stops it, and
 * mirrors whether the player is inside an attack box ahead into the animator's "IsAttacking" bool.
 * After BreakArmor hides the armor object, the same loop also turns the enemy around whenever the
 * player has been out of range for a second. Spit fires one bullet unarmored or a three-bullet
 * spread armored, and Jump launches it forward. Die runs its teardown once, raises juicyjawsDied,
 * scatters debris and destroys the object a second later.
 */
using UnityEngine;
using System.Collections;

public class JuicyJaws : MonoBehaviour {

	[SerializeField]
	private float jumpForce = 2000;
	[SerializeField]
	private GameObject armor;
	[SerializeField]
	private GameObject spitBullet;
	[SerializeField]
	private Transform spitStartPosition;
	[SerializeField]
	private Collider2D tailCollider, headCollider, bodyCollider;
	[SerializeField]
	private AudioClip jumpingSound, spittingSound, laughingSound, dyingSound;
	[SerializeField]
	private GameObject deathBolt;
	[SerializeField]
	private GameObject deathBolt2;

	private Animator animator;
	private PlayerDamageRegistration playerDamageReg;
	/// <summary>
	/// The new keyword hides the inherited Component.rigidbody property.
	/// </summary>
	private new Rigidbody2D rigidbody;
	/// <summary>
	/// Cached so the animator bool is written only when range status changes.
	/// </summary>
	private bool isAttacking = false;
	private bool isDying = false;
	private float attackDistance = 5;
	/// <summary>
	/// The attack box reaches from attackHeight below the pivot to five times attackHeight above
	/// it, so with 1 it spans y-1 to y+5.
	/// </summary>
	private float attackHeight = 1;

	/// <summary>
	/// Facing is the sign of localScale.x; the setter only changes that sign and keeps the
	/// magnitude, and Mathf.Sign(0) is 1, so setting 0 faces right.
	/// </summary>
	public float Direction {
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

	/// <summary>
	/// Uses the delegate type declared in SnorlaxTerroristBehavior and passes this enemy's
	/// GameObject.
	/// </summary>
	public event SnorlaxTerroristBehavior.EnemyDied juicyjawsDied;

	private void Awake() {
		animator = GetComponent<Animator>();
		rigidbody = GetComponent<Rigidbody2D>();
	}

	void Start () {
		// Requires PlayerControl.instance to exist and carry a PlayerDamageRegistration before the
		// attack loop starts.
		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();

		StartCoroutine(CheckForAttack());
	}

	private bool IsPlayerInRange() {
		if(Debug.isDebugBuild) {
			Vector2 start = new Vector2(transform.position.x, transform.position.y - attackHeight);
			Debug.DrawLine(start, new Vector2(start.x + Direction * attackDistance, start.y), Color.red, Time.deltaTime);
			start.y = transform.position.y + attackHeight * 5;
			Debug.DrawLine(start, new Vector2(start.x + Direction * attackDistance, start.y), Color.red, Time.deltaTime);
		}

		float playerDistance = PlayerControl.instance.CurrentCharControl.Position.x - transform.position.x;

		// The player is a target unless invulnerable without a power-up; the sign test needs the
		// player in front, e.g. facing left (-1) with the player 3 units left gives -1 * -3 = 3 >
		// 0, and 3 < 5 is in reach.
		return (!playerDamageReg.IsInvulnerable || playerDamageReg.IsPoweredUp) &&
		    (Direction * playerDistance > 0 && Mathf.Abs(playerDistance) < attackDistance) &&
		    transform.position.y - attackHeight < PlayerControl.instance.CurrentCharControl.Position.y &&
		    PlayerControl.instance.CurrentCharControl.Position.y < transform.position.y + attackHeight * 5;
	}

	public IEnumerator CheckForAttack() {
		float turnDelay = 1;
		float turnTimer = 0;

		while(true) {
			bool playerInRange = IsPlayerInRange();

			if(playerInRange != isAttacking) {
				isAttacking = playerInRange;
				animator.SetBool("IsAttacking", isAttacking);
			}

			// While armored the enemy never turns on its own.
			if(!armor.activeSelf) {

				if(!playerInRange) {
					turnTimer += Time.deltaTime;
				}
				else if(turnTimer != 0) {
					turnTimer = 0;
				}

				// When the count reaches one second it flips and restarts, so an unarmored enemy
				// with no target keeps turning every second.
				if(turnTimer >= turnDelay) {
					turnTimer = 0;
					Direction *= -1;
				}
			}

			yield return null;
		}
	}

	public void BreakArmor() {
		armor.SetActive(false);
		animator.SetTrigger("BreakArmor");
		// Breaking the armor also turns the enemy to the opposite side.
		Direction *= -1;
	}

	private void Spit() {
		if(!armor.activeSelf) {
			// An angle of 180 degrees about the z axis points the bullet left.
			float angle = Direction < 0 ? 180 : 0;

			Instantiate(spitBullet, spitStartPosition.position, Quaternion.AngleAxis(angle, Vector3.forward));
		}
		else {
			float[] angle = { -45, 0, 45 };

			float baseAngle = Direction < 0 ? 180 : 0;

			// In the Ice state the spread aims downward: facing right gives -30, -45 and -60
			// degrees, and facing left (base -90) gives -120, -135 and -150.
			if(PlayerControl.instance.currentState == PlayerControl.State.Ice) {
				if(Direction < 0) {
					baseAngle = -90;
				}

				angle[0] = -30;
				angle[1] = -45;
				angle[2] = -60;
			}
			else if(PlayerControl.instance.currentState == PlayerControl.State.Cloud) {
				// In the Cloud state the spread aims upward: 0, 45 and 90 degrees facing right, or
				// 90, 135 and 180 facing left.
				baseAngle = Direction < 0 ? 135 : 45;
			}

			Instantiate(spitBullet, spitStartPosition.position, Quaternion.AngleAxis(angle[0] + baseAngle, Vector3.forward));
			Instantiate(spitBullet, spitStartPosition.position, Quaternion.AngleAxis(angle[1] + baseAngle, Vector3.forward));
			Instantiate(spitBullet, spitStartPosition.position, Quaternion.AngleAxis(angle[2] + baseAngle, Vector3.forward));

			if(spittingSound) {
				StartCoroutine(PlaySound(0, spittingSound));
			}

			if(laughingSound) {
				// The laugh is delayed by one second; Die's StopAllCoroutines cancels it if it has
				// not played yet.
				StartCoroutine(PlaySound(1, laughingSound));
			}
		}		
	}

	private IEnumerator PlaySound(float delay, AudioClip sound) {
		yield return new WaitForSeconds(delay);

		AudioManager.Instance.SoundSource.PlayOneShot(sound, 0.1f);
	}

	private void Jump() {
		// With jumpForce 2000 this adds (±2000, 4000): forward in the facing direction and twice
		// as strong upward.
		rigidbody.AddForce(new Vector2(jumpForce * Direction, jumpForce * 2));

		if(jumpingSound) {
			AudioManager.Instance.SoundSource.PlayOneShot(jumpingSound, 0.1f);
		}
	}

	public void Die() {
		// no need to do all this again if the enemy is already dying
		if(isDying) {
			return;
		}

		isDying = true;
		PlayerCamera.Instance.PauseShort();

		// Ends the per-frame attack loop and any pending delayed sound.
		StopAllCoroutines();

		rigidbody.isKinematic = true;
		tailCollider.enabled = false;
		headCollider.enabled = false;
		bodyCollider.enabled = false;

		animator.SetTrigger("Die");

		if(dyingSound) {
			AudioManager.Instance.SoundSource.PlayOneShot(dyingSound);
		}			

		if(juicyjawsDied != null) {
			juicyjawsDied(gameObject);
		}

		// The one-second delay leaves time for the Die animation, while the debris spawns
		// immediately at the current position.
		Destroy(gameObject, 1f);

		InstantiateDeathParts();
	}
		
	private void OnCollisionEnter2D(Collision2D collision) {
		// Only a powered-up player kills on contact.
		if(collision.transform.tag == "Player" && playerDamageReg.IsPoweredUp) {
			Die();
		}
	}

	private void InstantiateDeathParts() {
		// Without both debris prefabs no pieces are spawned.
		if(deathBolt && deathBolt2) {
			int max = 8;
			for(int i = 0; i < max; i++) {
				// The integer Random.Range excludes its maximum, so each of the 8 pieces is one of
				// the two prefabs.
				int which = Random.Range(0, 2);

				if(which == 0) {
					GameObject piece = Instantiate(deathBolt, transform.position, Quaternion.identity);
					Rigidbody2D pieceRigidBody = piece.GetComponent<Rigidbody2D>();
					// Integer ranges give x force -50 to 49, y force 0 to 49 and torque -10 to 9;
					// each prefab needs a Rigidbody2D.
					pieceRigidBody.AddForce(new Vector2(Random.Range(-50 , 50), Random.Range(0, 50)));
					pieceRigidBody.AddTorque(Random.Range(-10, 10));
				} else {
					GameObject piece = Instantiate(deathBolt2, transform.position, Quaternion.identity);
					Rigidbody2D pieceRigidBody = piece.GetComponent<Rigidbody2D>();
					pieceRigidBody.AddForce(new Vector2(Random.Range(-50 , 50), Random.Range(0, 50)));
					pieceRigidBody.AddTorque(Random.Range(-10, 10));
				}			
			}
		}
	}

}
