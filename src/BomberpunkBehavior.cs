/*
 * An enemy that patrols between its start point and patrolEndPoint, charges a player seen below
 * it, drops a bomb and then rests. Update switches between Patrolling and Charging, each time
 * stopping every coroutine before starting the next; Charge ends in Resting, which lasts until
 * Patrol is started again, as BomberpunkPatrol does on an animator state entry. While resting it
 * pulls a player inside a downward cone toward itself; cloud-form contact then traps the player in
 * the Shaking state, where water contact kills it and ice contact makes it explode. BomberpunkDied
 * reports either death.
 */
using UnityEngine;
using System.Collections;

public class BomberpunkBehavior : MonoBehaviour {
	[SerializeField]
	private Transform patrolEndPoint;
	[SerializeField]
	private GameObject bomb;
	[SerializeField]
	private AudioClip dyingSound;
	[SerializeField]
	private AudioClip explodingSound;
	[SerializeField]
	private GameObject deathBolt;
	[SerializeField]
	private GameObject deathBolt2;
	private Animator animator;
	private PlayerDamageRegistration playerDamageReg;
	/// <summary>
	/// Patrol endpoints ordered by x, so start is the left one; lastPatrolTarget is the point
	/// currently walked to.
	/// </summary>
	private Vector3 patrolStartPosition;
	private Vector3 patrolEndPosition;
	private Vector3 lastPatrolTarget;

	[SerializeField]
	private float speed = 1f;
	private float chargeTime = 2f;
	/// <summary>
	/// Animator speed reached at the end of a charge, ramping up from 1.
	/// </summary>
	private float maxAnimSpeed = 4f;

	/// <summary>
	/// Starts as Patrolling, the enum's first value, before Start runs.
	/// </summary>
	private CritterState state;
	private LayerMask groundMask;

	private bool isDying = false;

	private enum CritterState { 
		Patrolling,
		Charging,
		Resting, 
		Shaking, 
		Dying
	}

	public event SnorlaxTerroristBehavior.EnemyDied BomberpunkDied;

	void Awake() {
		animator = GetComponent<Animator> ();
		groundMask = LayerMask.GetMask("Ground");
	}

	void Start() {
		if (chargeTime <= 0) {
			Debug.LogError (this.name + ": chargeTime must be larger than zero");
		}

		// Whichever position has the smaller x becomes the start, and the first target is the end,
		// so patrolling first heads right.
		patrolStartPosition = (patrolEndPoint.position.x > transform.position.x)? transform.position : patrolEndPoint.position;
		patrolEndPosition = (patrolEndPoint.position.x > transform.position.x)? patrolEndPoint.position : transform.position;
		lastPatrolTarget = patrolEndPosition;

		playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
		
		StartCoroutine(Patrol());
	}

	void Update() {
		// if the player is in range while patrolling
		if (state == CritterState.Patrolling && IsPlayerInRange()) {
			// Stopping all coroutines ends the endless Patrol loop so it no longer moves the enemy
			// during the charge.
			StopAllCoroutines();
			StartCoroutine(Charge());
		}
		// else if the player gets out of range while charging
		else if (state == CritterState.Charging && !IsPlayerInRange()) {
			StopAllCoroutines();
			StartCoroutine(Patrol());
		}
		// if the player is in sight while thinking
		else if (state == CritterState.Resting) {
			// draw vision cone
            var p1 = transform.position + Quaternion.Euler(0, 0, 30) * Vector3.down * 2;
            Debug.DrawLine(transform.position, p1, Color.white, Time.deltaTime);
            var p2 = transform.position + Quaternion.Euler(0, 0, -30) * Vector3.down * 2;
            Debug.DrawLine(transform.position, p2, Color.white, Time.deltaTime);
            // p1 and p2 lie two units out, 30 degrees either side of straight down, so the cone is
            // the triangle they form with the enemy's position.
            if (IsPointInTriangle(PlayerControl.instance.CurrentCharControl.Position, transform.position, p1, p2)) {
            	// The pull points from the player to the enemy with a fixed magnitude of 30,
            	// whatever the distance.
            	var force = transform.position - PlayerControl.instance.CurrentCharControl.Position;
            	force = force.normalized * 30;
            	Debug.DrawLine(PlayerControl.instance.CurrentCharControl.Position, PlayerControl.instance.CurrentCharControl.Position + force, Color.green, Time.deltaTime);
				PlayerControl.instance.CurrentCharControl.AddExternalForce(force, false);
            } 
		}
		else if (this.state == CritterState.Shaking) {
			// lock the player
			PlayerControl.instance.CurrentCharControl.Position = this.transform.position;
		}
	}

	/// <summary>
	/// The player must be between the patrol endpoints in x, below the enemy, and not hidden by
	/// Ground.
	/// </summary>
	private bool IsPlayerInRange() {
		var playerPosition = PlayerControl.instance.CurrentCharControl.Position;
		return (patrolStartPosition.x < playerPosition.x && playerPosition.x < patrolEndPosition.x
			&& playerPosition.y < transform.position.y
			&& IsPlayerVisible());
	}

	private bool IsPlayerVisible() {
		Debug.DrawLine(transform.position, PlayerControl.instance.CurrentCharControl.Position, Color.red, Time.deltaTime);
		// Any Ground collider crossing the straight line to the player blocks sight.
		return !Physics2D.Linecast(transform.position, PlayerControl.instance.CurrentCharControl.Position, groundMask);
	}

	/// <summary>
	/// Critter's states
	/// </summary>
	public IEnumerator Patrol() {
		// Public so BomberpunkPatrol can restart it; each start resets speed and animator state.
		this.state = CritterState.Patrolling;
		animator.speed = 1f;
		animator.SetBool ("IsPlayerDetected", false);
		speed = 1f;
		while (true) {
			// reach next patrol position target
			while (transform.position.x != lastPatrolTarget.x) {
				var x = Mathf.MoveTowards(transform.position.x, lastPatrolTarget.x, speed * Time.deltaTime);
				transform.position = new Vector3(x, transform.position.y, transform.position.z);
				yield return null;
			}
			// we reach the target, march to another target
			lastPatrolTarget = (patrolStartPosition == lastPatrolTarget)?
							patrolEndPosition :
							patrolStartPosition;
		}
	}

	IEnumerator Charge() {
		this.state = CritterState.Charging;
		animator.SetBool ("IsPlayerDetected", true);
		speed = 3f;
		float currentCharge = 0f;
		// Runs while the timer is at most chargeTime, moving toward the player's x at speed 3.
		while (currentCharge <= chargeTime) {
			var x = Mathf.MoveTowards(transform.position.x, PlayerControl.instance.CurrentCharControl.Position.x, speed * Time.deltaTime);
			transform.position = new Vector3(x, transform.position.y, transform.position.z);

			currentCharge += Time.deltaTime;
			// Animator speed grows linearly: with chargeTime 2 and maxAnimSpeed 4, one second in
			// gives 1 + 3 * 0.5 = 2.5.
			animator.speed = 1 + (maxAnimSpeed - 1) * (currentCharge / chargeTime);

			yield return null;
		}

		// The bomb appears at the enemy's own position; Bomb skips enemies whose name starts with
		// Bomberpunk.
		Instantiate (bomb, transform.position, Quaternion.identity);
		animator.SetTrigger ("ThrowBomb");
		// Resting turns on the cone pull in Update; nothing in this method leaves that state.
		this.state = CritterState.Resting;
		animator.speed = 1;
		animator.SetBool ("IsPlayerDetected", false);
	}

	/// <summary>
	/// Repeats the contact rules on every frame of contact, so damage and state changes can recur
	/// while touching.
	/// </summary>
	void OnCollisionStay2D(Collision2D collision) {
		OnCollisionEnter2D(collision);
	}

	void OnCollisionEnter2D(Collision2D collision) {
		// if hit by player
		if (collision.gameObject.tag == "Player") {
			// if the player is powered, instantly die
			if (playerDamageReg.IsPoweredUp) {
				Die();
			}
			// if the bomberpunk is resting and player is riding cloud form
			else if (state == CritterState.Resting && PlayerControl.instance.currentState == PlayerControl.State.Cloud) {
				// The player is snapped onto the enemy, and Update keeps it there while Shaking.
				PlayerControl.instance.CurrentCharControl.Position = this.transform.position;
				state = CritterState.Shaking;
				animator.SetTrigger ("Shake");
			}
			// if the bomberpunk is shaking, the player is hit again and not cloud form, it dies
			else if (state == CritterState.Shaking && PlayerControl.instance.currentState == PlayerControl.State.Water) {
				Die();
			}
			// if the bomberpunk is shaking and player is hit as ice, it explodes
			else if (state == CritterState.Shaking && PlayerControl.instance.currentState == PlayerControl.State.Ice) {
				Explode();
			}
			// else if we are neither shaking nor dying, hurt player
			else if (state != CritterState.Shaking && state != CritterState.Dying) {
				// Any other contact outside Shaking and Dying damages the player, passing the
				// vector from the enemy to the player.
				playerDamageReg.TakeDamage((Vector2)(PlayerControl.instance.CurrentCharControl.Position - transform.position)
					, true, 1, false);
			}
		}
	}

	// dying
	private void Die() {
		// The guard makes later contacts do nothing, since OnCollisionStay2D keeps calling in
		// after death.
		if (isDying) return;
		isDying = true;

		StopAllCoroutines();
		state = CritterState.Dying;
		animator.SetTrigger ("Die");
		if (dyingSound) {
			AudioManager.Instance.SoundSource.PlayOneShot(dyingSound);
		}
		// Listeners hear of the death at once; the object is destroyed one second later, leaving
		// time for the Die animation.
		if (BomberpunkDied != null) {
			BomberpunkDied(this.gameObject);
		}
		Destroy (this.gameObject, 1);
		InstantiateDeathParts();
	}

	/// <summary>
	/// Unlike Die there is no isDying guard, since the Dying state already keeps contacts from
	/// running this again; it sets the flag so that a later Die does nothing.
	/// </summary>
	private void Explode() {
		isDying = true;
		StopAllCoroutines();
		state = CritterState.Dying;
		animator.SetTrigger ("Die");
		if (explodingSound) {
			AudioManager.Instance.SoundSource.PlayOneShot(explodingSound);
		}
		if (BomberpunkDied != null) {
			BomberpunkDied(this.gameObject);
		}
		Destroy (this.gameObject, 1);
		InstantiateDeathParts();
	}

	/// <summary>
	/// Spawns eight parts, each randomly one of the two prefabs, only when both are set; the int
	/// Random.Range calls exclude the upper bound, so forces span -50..49 by 0..49 and torque
	/// -10..9. Each prefab needs a Rigidbody2D.
	/// </summary>
	private void InstantiateDeathParts() {
		// spawn off shell parts
		if (deathBolt && deathBolt2) {
			for (var i = 0; i < 8; i++) {
				int index = UnityEngine.Random.Range(0, 2);
				if (index == 0) {
					var deathParts = Instantiate(deathBolt, transform.position, Quaternion.identity);
					var rigidbody = deathParts.GetComponent<Rigidbody2D>();
					rigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(0, 50)));
					rigidbody.AddTorque(UnityEngine.Random.Range(-10, 10));
				} else {
					var deathParts2 = Instantiate(deathBolt2, transform.position, Quaternion.identity);
					var rigidbody = deathParts2.GetComponent<Rigidbody2D>();
					rigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(0, 50)));
					rigidbody.AddTorque(UnityEngine.Random.Range(-10, 10));
				}
			}
		}
	}

	/// <summary>
	/// Twice the signed area of triangle p1, p2, p3; its sign tells which side of the line through
	/// p2 and p3 the point p1 lies on.
	/// </summary>
	private float Sign(Vector3 p1, Vector3 p2, Vector3 p3)
	{
	    return (p1.x - p3.x) * (p2.y - p3.y) - (p2.x - p3.x) * (p1.y - p3.y);
	}
	 
	/// <summary>
	/// Inside when all three edge tests agree. For triangle (0,0), (1,0), (0,1) and point (0.2,0.2)
	/// the values are 0.2, 0.6 and 0.2, all non-negative, so it is inside.
	/// </summary>
	private bool IsPointInTriangle (Vector3 point, Vector3 v1, Vector3 v2, Vector3 v3)
	{
	    bool b1 = Sign(point, v1, v2) < 0.0f;
	    bool b2 = Sign(point, v2, v3) < 0.0f;
	    bool b3 = Sign(point, v3, v1) < 0.0f;
	    return ( b1 == b2) && (b2 == b3);
	}

}
