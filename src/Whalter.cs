/*
 * Drives a soft-body character through the jellySprite component, which receives all of its
 * forces, velocity and friction. Each Update first refreshes whether it is grounded and the speed
 * of any body beneath it, then picks friction from those. Move adds horizontal force and caps
 * speed, with the cap widened by platformSpeed. ActivateAbility gives one ground jump and one air
 * jump. Awake must run before Position, Velocity or any method is used, because they all go
 * through jellySprite.
 */
using System.Collections;
using UnityEngine;

public class Whalter : MonoBehaviour, ICharControl {

	#region Attributes

	/// <summary>
	/// Move scales this force by deltaTime/timeScale.
	/// </summary>
	[SerializeField] private float moveForce = 100f;
	[SerializeField] private float maxSpeed = 4f;
	[SerializeField] private float jumpForce = 17f;
	[SerializeField] private float megaJumpForce = 34f;
	[SerializeField] private float knockbackForce = 13f;
	[SerializeField] private float frictionOnGround = 0.5f;
	[SerializeField] private float frictionOnPlatform = 3f;
	[SerializeField] private float frictionInAir = 0.001f;
	[SerializeField] private AudioClip jumpSound;
	[SerializeField] private AudioClip transformSound;
	[SerializeField] private AudioClip deathSound;
	[SerializeField] private GameObject deathParticles;
	[SerializeField] private ParticleSystem powerUpEffect;

	private UnityJellySprite jellySprite;

	public LayerMask groundMask;
	private bool canJump = true;
	/// <summary>
	/// Refilled on every Update while grounded. Cleared by any ActivateAbility call made in the
	/// air.
	/// </summary>
	private bool canDoubleJump;
	public bool CanMegaJump;
	/// <summary>
	/// The x velocity of the rigidbody under the character, sampled each Update; 0 when there is
	/// none or it is static.
	/// </summary>
	private float platformSpeed;

	#endregion Attributes

	#region Properties

	public Vector3 Position {
		get {
			return transform.position;
		}
		set {
			transform.position = value;
			// Moves both the transform and the soft body's points, so the two don't drift apart.
			jellySprite.SetPosition(value);
		}
	}

	public Vector3 Velocity {
		get {
			// Velocity is read from the central point's body only.
			Rigidbody2D body = jellySprite.CentralPoint.Body2D;
			return body.velocity;
		}
		set {
			jellySprite.SetVelocity(value);
		}
	}

	public Animator Animator {
		get { return null; }
	}

	#endregion Properties

	#region Methods

	private void Awake() {
		jellySprite = this.gameObject.GetComponent<UnityJellySprite>();
	}

	// Update is called once per frame
	private void Update() {
		bool grounded = IsGrounded();
		// Both checks run before friction is chosen, so friction matches this frame's contact.
		IsMovingWithPlatform();

		if(grounded) {
			canDoubleJump = true;
		}

		// Update friction
		// Set friction
		if(platformSpeed != 0)
			jellySprite.Friction = frictionOnPlatform;
		else if(grounded)
			jellySprite.Friction = frictionOnGround;
		else
			jellySprite.Friction = frictionInAir;
	}

	public void Enable(bool enable = true) {
		gameObject.SetActive(enable);
		foreach(JellySprite.ReferencePoint point in jellySprite.ReferencePoints) {
			point.GameObject.SetActive(enable);
		}
		if(enable && transformSound)
			AudioManager.Instance.SoundSource.PlayOneShot(transformSound);
		// The power-up effect is only shown when enabling while powered up; disabling always stops
		// it.
		EnablePowerUpEffect(enable && PlayerControl.instance.PlayerDamageReg.IsPoweredUp);
	}

	public void EnablePowerUpEffect(bool enable = true) {
		if(enable)
			powerUpEffect.Play();
		else
			powerUpEffect.Stop();
		jellySprite.ActivatePowerUp(enable);
	}

	public void Freeze() {
		for(int i = 0; i < jellySprite.ReferencePoints.Count; i++)
			jellySprite.ReferencePoints[i].SetKinematic(true);
	}

	public void Move(Vector2 direction) {
		if(Time.timeScale == 0 || direction == Vector2.zero)
			return;
		
		// Flips when the facing disagrees with the input sign. Off a platform it also zeroes x
		// velocity so the turn is immediate.
		if(jellySprite.m_FlipX != direction.x < 0) {
			jellySprite.SetFlipHorizontal(!jellySprite.m_FlipX);
			if(platformSpeed == 0)
				jellySprite.SetVelocity(new Vector2(0, jellySprite.CentralPoint.Body2D.velocity.y));
		}
		// Dirty hack to avoid platform code conflicts, such as increasing velocity to infinity.
		if(direction.x * jellySprite.CentralPoint.Body2D.velocity.x < 0 || 
			platformSpeed == 0 && Mathf.Abs(jellySprite.CentralPoint.Body2D.velocity.x) < maxSpeed || 
			platformSpeed > 0 && jellySprite.CentralPoint.Body2D.velocity.x < maxSpeed + platformSpeed || 
			platformSpeed < 0 && jellySprite.CentralPoint.Body2D.velocity.x > -maxSpeed + platformSpeed) {

			// deltaTime divided by timeScale is real frame time, so slow motion doesn't weaken the
			// push.
			Vector2 f = direction * moveForce * Time.deltaTime / Time.timeScale;
			jellySprite.AddForce(f);
			// Clamping applies only when already moving in the input direction. With platformSpeed
			// 2 the range is [-4, 6]; with -2 it is [-6, 4].
			if(direction.x * jellySprite.CentralPoint.Body2D.velocity.x > 0) {
				// Clamp between negative and positive max speed.
				float min, max;
				// If there's a platform, platformSpeed can be positive making Whalter be unable to move forward,
				// so increase maxSpeed by that. The same with negative speed. If there isn't a platform, this
				// block is ensured to work as it used to because platformSpeed is 0.
				if(platformSpeed < 0)
					min = -maxSpeed + platformSpeed;
				else
					min = -maxSpeed;
				if(platformSpeed > 0)
					max = maxSpeed + platformSpeed;
				else
					max = maxSpeed;
				jellySprite.SetVelocity(
					new Vector2(Mathf.Clamp(jellySprite.CentralPoint.Body2D.velocity.x, min, max),
						jellySprite.CentralPoint.Body2D.velocity.y));
			}
		}
	}

	public void ActivateAbility(bool activate = true) {
		// canJump is false for one frame after a ground jump, so a call in the next frame cannot
		// fire a second jump while the ground check may still hit.
		if(canJump && activate && Time.timeScale > 0) {
			bool isGrounded = IsGrounded();
			if(isGrounded || canDoubleJump) {
				// Vertical velocity is zeroed first, so jump height doesn't depend on the current
				// rise or fall.
				jellySprite.SetVelocity(new Vector2(jellySprite.CentralPoint.Body2D.velocity.x, 0));
				float jumpHeight = CanMegaJump ? megaJumpForce : jumpForce;
				jellySprite.AddForce(Vector2.up * jumpHeight / Time.timeScale);
				if(jumpSound)
					AudioManager.Instance.SoundSource.PlayOneShot(jumpSound);
				if(isGrounded) {
					StartCoroutine(DelaySecondJump());
				}
			}
			// An airborne call uses up the double jump whether or not a jump fired.
			if(!isGrounded) {
				canDoubleJump = false;
			}
		}
	}

	private IEnumerator DelaySecondJump() {
		// The loop yields exactly once, so jumping is blocked for one frame.
		canJump = false;
		for(int counter = 1; counter > 0; counter--)
			yield return null;
		canJump = true;
	}

	public void KnockBack(Vector2 direction) {
		jellySprite.SetVelocity(Vector2.zero);
		// Velocity is zeroed first, so the knockback is the same whatever the prior motion.
		jellySprite.AddForce(direction.normalized * knockbackForce);
	}

	public void AddExternalForce(Vector2 force, bool limitSpeed = false) {
		if(Time.timeScale == 0) return;
		// limitSpeed is not read here.
		jellySprite.AddForce(force * Time.deltaTime / Time.timeScale, true);
	}

	public void ActivateShadow(bool activate = true) {
		// While powered up, the shadow state is left unchanged.
		if(!PlayerControl.instance.PlayerDamageReg.IsPoweredUp)
			jellySprite.ActivateShadow(activate);
	}

	public void PreDisable() { }

	public void Die() {
		if(deathSound)
			AudioManager.Instance.SoundSource.PlayOneShot(deathSound);
		Instantiate(deathParticles, transform.position, transform.rotation);
	}

	public void SetParent(Transform parent) {
		// Dummy reference points keep their current parent.
		foreach(JellySprite.ReferencePoint rp in jellySprite.ReferencePoints)
			if(!rp.IsDummy)
				rp.transform.parent = parent;
	}

	#endregion Methods

	#region Utilities

	private bool IsGrounded() {
		// Three linecasts from the center to points 0.5 below, at x offsets -0.125, 0 and +0.125.
		// The first hit on groundMask counts as grounded.
		Vector2 position = new Vector2(transform.position.x - 0.125f, transform.position.y - 0.5f);
		for(int i = 0; i < 3; i++)	{
			Debug.DrawLine(transform.position, position, Color.white, Time.deltaTime);
			// Check for grounded (slime body deformation might change its location/orientation).
			if(Physics2D.Linecast(transform.position, position, groundMask))
				return true;
			position.x += 0.125f;	// half of central point's radius. It may lead to a bug of overlapping rays.
		}
		return false;
	}

	private bool IsMovingWithPlatform() {
		// One linecast 0.35 down. Update uses only its platformSpeed side effect.
		Vector2 position = new Vector2(transform.position.x, transform.position.y - 0.35f);
		Debug.DrawLine(transform.position, position, Color.green, Time.deltaTime);
		// Check for grounded (slime body deformation might change its location/orientation).
		RaycastHit2D hit = Physics2D.Linecast(transform.position, position, groundMask);
		if(hit.rigidbody)
			platformSpeed = hit.rigidbody.velocity.x;
		else
			platformSpeed = 0;
		return hit;
	}

	#endregion Utilities
}
