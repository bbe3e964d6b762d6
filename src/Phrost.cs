/*
 * Drives one physics-based character form: Awake caches its Rigidbody2D, Collider2D, Animator and
 * child shadow, then hides the object until Enable shows it. Enable also plays the transform sound
 * and picks the normal or powered-up model from the player's power-up state. Move and
 * AddExternalForce push the body only while time is running, and Move also needs a short downward
 * raycast to hit groundMask. ActivateAbility sets a burst flag that Move reads, and Die plays a
 * sound and throws physics pieces.
 */
using UnityEngine;
public class Phrost : MonoBehaviour, ICharControl
{
    [SerializeField]
    private AudioClip transformSound;
    [SerializeField]
    private AudioClip deathSound;
    [SerializeField]
    private GameObject deathParticles;
    [SerializeField]
    private ParticleSystem powerUpEffect;
    [SerializeField]
    private GameObject characterNormal;
    [SerializeField]
    private GameObject characterPowerUpped;
    private Rigidbody2D rigidbody;
    private Collider2D collider;
    private Animator animator;
    private GameObject shadow;
    [SerializeField]
    private float moveForce = 200f;
    [SerializeField]
    private float maxSpeed = 10f;
    [SerializeField]
    private float knockbackForce = 120f;
    public LayerMask groundMask;
    private bool isBursting;
    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector3 Velocity
    {
        get { return rigidbody.velocity; }
        set { rigidbody.velocity = value; }
    }

    public Animator Animator
    {
        get { return animator; }
    }

    void Awake()
    {
        rigidbody = gameObject.GetComponent<Rigidbody2D>();
        collider = gameObject.GetComponent<Collider2D>();
        animator = gameObject.GetComponent<Animator>();
        shadow = transform.Find("Character/Shadow").gameObject;

        // The references are cached before the object is deactivated, so later calls can use them
        // while the character starts hidden.
        gameObject.SetActive(false);
    }

    //Activation and deactivation
    public void Enable(bool enable = true)
    {
        gameObject.SetActive(enable);
        // The rotation is reset on every toggle, so the form never reappears tilted from earlier
        // motion.
        transform.rotation = Quaternion.identity;

        if (enable && transformSound)
        {
            AudioManager.Instance.SoundSource.PlayOneShot(transformSound);
        }

        // The powered-up look shows only when enabling while powered up; disabling always stops
        // the effect and restores the normal model.
        EnablePowerUpEffect(enable && PlayerControl.instance.PlayerDamageReg.IsPoweredUp);
    }

    public void EnablePowerUpEffect(bool enable = true)
    {
        if (enable)
        {
            powerUpEffect.Play();
        }
        else
        {
            powerUpEffect.Stop();
        }
        // Only one of the two models is active at a time.
        characterNormal.SetActive(!enable);
        characterPowerUpped.SetActive(enable);
    }

    public void Freeze()
    {
        // A kinematic body ignores AddForce, so Move, KnockBack and AddExternalForce stop moving
        // it after this.
        rigidbody.isKinematic = true;
    }


    //Movement
    public void Move(Vector2 direction)
    {
        // The zero timeScale check also keeps the division by Time.timeScale below from dividing
        // by zero.
        if (Time.timeScale == 0f || direction == Vector2.zero || !IsGrounded()) return;
 
        // Force applies while braking (input and velocity have opposite signs, so the product is
        // negative) or below maxSpeed. Example: velocity.x 12, maxSpeed 10, direction.x -1 gives
        // -12, so braking force still applies.
        if (direction.x * rigidbody.velocity.x < 0f || Mathf.Abs(rigidbody.velocity.x) < maxSpeed)
        {
            float bSpeed = (isBursting) ? 3 : 1;
            // Dividing by timeScale undoes slow motion. Example: moveForce 200, no burst,
            // deltaTime 0.01, timeScale 0.5 gives 200 × 0.01 / 0.5 = 4 per unit of direction.
            rigidbody.AddForce(direction * moveForce * bSpeed * Time.deltaTime / Time.timeScale);
            // The clamp applies only when moving the way of the input, so it never cuts speed that
            // opposes the input.
            if (direction.x * rigidbody.velocity.x > 0f)
            {
                rigidbody.velocity = new Vector2(Mathf.Clamp(rigidbody.velocity.x, -maxSpeed, maxSpeed), rigidbody.velocity.y);
            }
        }
    }

    public void ActivateAbility(bool activate = true)
    {
        animator.SetBool("IsPowerSliding", activate);
        isBursting = activate;
    }

    /// <summary>
    /// Velocity is zeroed first and the direction normalized, so every knockback has the same size
    /// whatever the prior motion or vector length. It is not scaled by deltaTime.
    /// </summary>
    public void KnockBack(Vector2 direction)
    {
        //Set velocity zero
        rigidbody.velocity = Vector2.zero;

        //Add knockback force
        rigidbody.AddForce(direction.normalized * knockbackForce);
    }

    public void AddExternalForce(Vector2 force, bool limitSpeed = false)
    {
        if (Time.timeScale == 0f) return;

        rigidbody.AddForce(force * Time.deltaTime / Time.timeScale);

        if (limitSpeed) //Speed limit for the whole velocity
        {
            if (rigidbody.velocity.magnitude > maxSpeed)
            {
                // The whole vector is scaled, keeping its direction. Example: (12, 16) has
                // magnitude 20 and becomes (6, 8) with maxSpeed 10.
                rigidbody.velocity = rigidbody.velocity.normalized * maxSpeed;
            }
        }
    }

    public void ActivateShadow(bool activate = true)
    {
        shadow.SetActive(activate);
    }


    //Damage, Death
    public void PreDisable()
    {
        // Clears both animator flags so the slide and invulnerable states don't stay set.
        animator.SetBool("IsPowerSliding", false);
        animator.SetBool("IsInvulnerable", false);
    }

    public void Die()
    {
        if (deathSound)
        {
            AudioManager.Instance.SoundSource.PlayOneShot(deathSound);
        }

        //Spawn pieces
        for (int i = 0, n = 5; i < n; i++)
        {
            // Five pieces are thrown. The integer Random.Range excludes its maximum, giving a
            // sideways push of -15 to 14, a fixed upward 50 and a torque of 5 to 9.
            GameObject piece = Instantiate(deathParticles, transform.position, Quaternion.identity);
            Rigidbody2D pieceRigidBody = piece.GetComponent<Rigidbody2D>();
            pieceRigidBody.AddForce(new Vector2(Random.Range(-15, 15), 50));
            pieceRigidBody.AddTorque(Random.Range(5, 10));
        }
    }

    //Hierarchy
    public void SetParent(Transform parent)
    {
        transform.parent = parent;
    }

    //Collision
    private bool IsGrounded()
    {
        // The ray starts at the bottom centre of the collider and reaches 0.05 units down.
        Vector2 position = new Vector2(collider.bounds.center.x, collider.bounds.min.y);
        Debug.DrawRay(position, -Vector2.up * 0.05f, Color.white, Time.deltaTime);
        // The RaycastHit2D converts to true only when something on groundMask was hit.
        return Physics2D.Raycast(position, -Vector2.up, 0.05f, groundMask);
    }
}
