/*
 * Controls a hovering character through its own Rigidbody2D. FixedUpdate pushes it toward
 * levitationHeight above the ground; while bursting, it pushes it steadily up to maxBurstHeight.
 * Update keeps the ground effect under the character and sets particle rates and the looping hover
 * sound from isBursting. GetDistanceToGround feeds both. Awake deactivates the object, so it stays
 * hidden until Enable(true).
 */
using UnityEngine;

public class Whisper : MonoBehaviour, ICharControl {

	#region Attributes

	/// <summary>
	/// Used for both the horizontal Move force and the vertical levitation and burst force.
	/// </summary>
	[SerializeField] private float moveForce = 100f;
	[SerializeField] private float maxSpeed = 10f;
	[SerializeField] private float knockbackForce = 40f;
	[SerializeField] private AudioClip transformSound;
	[SerializeField] private AudioClip deathSound;
	[SerializeField] private AudioClip hoverSound;
	[SerializeField] private GameObject deathParticles;
	[SerializeField] private LayerMask groundMask;
	[SerializeField] private ParticleSystem powerUpEffect;
	[SerializeField] private GameObject characterNormal;
	[SerializeField] private GameObject characterPowerUpped;

	[HideInInspector]
	public Rigidbody2D rigidbody;
	private Collider2D collider;

	public GameObject hoverGroundEffect;
	public ParticleSystem hoverParticles;
	private ParticleSystem hoverGroundParticles;
	private Animator animator;
	private GameObject shadow;

	/// <summary>
	/// Starts at 0.5, so the first burst plays the hover sound at once.
	/// </summary>
	private float soundInterval = 0.5f;
	private bool isBursting = false;
	private bool hoverSoundPlaying = false;
	private float restStartTime;

	/// <summary>
	/// maxBurstHeight is also the ray length, so ground farther than 5 below reads as
	/// float.MaxValue.
	/// </summary>
	private float levitationHeight = 1f;
	private float maxBurstHeight = 5f;

	#endregion Attributes

	#region Properties

	public Vector3 Position {
		get {
			return transform.position;
		}
		set {
			transform.position = value;
		}
	}

	public Vector3 Velocity {
		get {
			return rigidbody.velocity;
		}
		set {
			rigidbody.velocity = value;
		}
	}

	public Animator Animator {
		get { return animator; }
	}

	#endregion Properties

	#region Methods

	private void Awake() {
		rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
		collider = this.gameObject.GetComponent<Collider2D>();
		animator = this.gameObject.GetComponent<Animator>();
		shadow = transform.Find("Character/Shadow").gameObject;
		this.gameObject.SetActive(false);

		hoverGroundParticles = hoverGroundEffect.GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	private void Update() {
		// Move hoverGroundEffect so it's always in the ground
		float distance = GetDistanceToGround();
		// Only a miss gives a distance of 100 or more, because rays reach at most maxBurstHeight.
		// In that case the effect is placed 20 below.
		if(distance < 100)
			hoverGroundEffect.transform.position = new Vector2(transform.position.x, transform.position.y - distance);
		else
			hoverGroundEffect.transform.position = new Vector2(transform.position.x, transform.position.y - 20);

		if(isBursting) {
			hoverGroundParticles.startLifetime = 0.5f;
			hoverParticles.emissionRate = 25;
			// Play the sound again when it finishes
			soundInterval += Time.deltaTime;
			// While bursting, the clip repeats every max(clip length, 0.5) seconds. For example, a
			// 1.2 s clip restarts every 1.2 s.
			if(hoverSoundPlaying && soundInterval >= hoverSound.length)
				hoverSoundPlaying = false;
			if(!hoverSoundPlaying && soundInterval >= 0.5f) {
				hoverSoundPlaying = true;
				soundInterval = 0f;
				AudioManager.Instance.SoundSource.PlayOneShot(hoverSound);
			}
		}
		else {
			hoverGroundParticles.startLifetime = 0.21f;
			hoverParticles.emissionRate = 10;
			hoverSoundPlaying = false;
			// At rest the interval climbs back to 0.5, so a burst after 0.5 s or more of rest
			// plays immediately, and a sooner one waits out the remainder.
			if(soundInterval < 0.5f)
				soundInterval += Time.deltaTime;
		}
	}

	private void FixedUpdate() {
		if(Time.timeScale == 0) return;

		float currentDist = GetDistanceToGround();
		// Pushes up when below the target and down otherwise. The strength is proportional to the
		// relative error, capped at 1. For example, with height 1 and distance 0.4, weight is 0.6
		// upward; at distance 3, or with no ground, it is 1 downward.
		float upDown = currentDist < levitationHeight ? 1 : -1;
		float weight = Mathf.Clamp(Mathf.Abs(currentDist - levitationHeight) / levitationHeight, 0, 1);
		// When bursting, the upwards force is not smoothly.
		// Only levitation is smoothly.
		if(isBursting && currentDist < maxBurstHeight)
			rigidbody.AddForce(new Vector2(0, moveForce * Time.deltaTime / Time.timeScale));
		else if(Mathf.Abs(currentDist - levitationHeight) > 0.1)
			rigidbody.AddForce(new Vector2(0, moveForce * upDown * weight * Time.deltaTime / Time.timeScale));
	}

	public void Enable(bool enable = true) {
		gameObject.SetActive(enable);
		if(enable && transformSound)
			AudioManager.Instance.SoundSource.PlayOneShot(transformSound);
		EnablePowerUpEffect(enable && PlayerControl.instance.PlayerDamageReg.IsPoweredUp);
	}

	public void EnablePowerUpEffect(bool enable = true) {
		if(enable)
			powerUpEffect.Play();
		else
			powerUpEffect.Stop();
		// Swaps between the normal and powered-up visuals.
		characterNormal.SetActive(!enable);
		characterPowerUpped.SetActive(enable);
	}

	public void Freeze() {
		rigidbody.isKinematic = true;
	}

	public void Move(Vector2 direction) {
		if(Time.timeScale == 0 || direction == Vector2.zero)
			return;

		// Same rule as the ground character, but with a fixed cap of ±maxSpeed.
		if(direction.x * rigidbody.velocity.x < 0 || Mathf.Abs(rigidbody.velocity.x) < maxSpeed) {
			rigidbody.AddForce(direction * moveForce * Time.deltaTime / Time.timeScale);
			if(direction.x * rigidbody.velocity.x > 0) {
				// Clamp between negative and positive max speed.
				rigidbody.velocity = new Vector2(Mathf.Clamp(rigidbody.velocity.x, -maxSpeed, maxSpeed), rigidbody.velocity.y);
			}
		}
	}

	public void ActivateAbility(bool activate = true) {
		isBursting = activate;
		// Bursting lasts until a later call passes false.
		animator.SetBool("IsFlying", isBursting);
	}

	public void KnockBack(Vector2 direction) {
		rigidbody.velocity = Vector2.zero;		// to get the same behaviour for any input direction magnitude
		rigidbody.AddForce(direction.normalized * knockbackForce);
	}

	public void AddExternalForce(Vector2 force, bool limitSpeed = true) {
		if(Time.timeScale == 0) return;

		rigidbody.AddForce(force * (Time.deltaTime / Time.timeScale));

		// The cap applies to the full velocity magnitude, vertical included.
		if(limitSpeed) {
			if(rigidbody.velocity.magnitude > maxSpeed)
				rigidbody.velocity = rigidbody.velocity.normalized * maxSpeed;
		}
	}

	public void ActivateShadow(bool activate = true) {
		shadow.SetActive(activate);
	}

	public void PreDisable() {
		// Clears the flying and invulnerable animator flags before the object is switched off.
		animator.SetBool("IsFlying", false);
		animator.SetBool("IsInvulnerable", false);
	}

	public void Die() {
		if(deathSound)
			AudioManager.Instance.SoundSource.PlayOneShot(deathSound);
		Instantiate(deathParticles, transform.position, transform.rotation);
	}

	public void SetParent(Transform parent) {
		transform.parent = parent;
	}

	#endregion Methods

	#region Utilities

	private float GetDistanceToGround() {
		// Perform a raycast to check if Whisper is over a platform
		// With 2 rays, left and right, to avoid failure of slope collisions
		float distance = float.MaxValue;

		// Two rays start 0.05 inside the left and right collider edges at center height, and the
		// smaller hit distance wins. The result is measured from the body's center, not from its
		// bottom.
		Vector2 origin = new Vector2(collider.bounds.min.x + 0.05f, collider.bounds.center.y);
		RaycastHit2D hit = Physics2D.Raycast(origin, -Vector2.up, maxBurstHeight, groundMask);
		Debug.DrawRay(origin, -Vector2.up * levitationHeight, Color.white, Time.deltaTime);
		if(hit.collider != null)
			distance = hit.distance;

		origin = new Vector2(collider.bounds.max.x - 0.05f, collider.bounds.center.y);
		hit = Physics2D.Raycast(origin, -Vector2.up, maxBurstHeight, groundMask);
		Debug.DrawRay(origin, -Vector2.up * levitationHeight, Color.white, Time.deltaTime);
		if(hit.collider != null && hit.distance < distance)
			distance = hit.distance;
		return distance;
	}

	#endregion Utilities
}
