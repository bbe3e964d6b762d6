/*
 * Turns the player body's collisions and triggers into calls on the parent's
 * PlayerDamageRegistration. Pistons hurt the player only when pushing hard into them, and enemies
 * hurt on contact; a shield in Ice state also knocks the enemy away. Triggers deal enemy and
 * poison damage and update InShadow. The Stay callbacks reuse the Enter handlers, so these checks
 * repeat on every physics step of contact. An impact sound plays once and is held off by
 * hittingGround until a contact ends.
 */
using UnityEngine;

public class PlayerCollisionDetection : MonoBehaviour {

    [SerializeField]
    private AudioClip impactSound;
    [SerializeField]
    private AudioClip impactSound2;
    [SerializeField]
    private AudioClip shieldKnockSound;

    [SerializeField]
    private float shieldKnockForce = 100f;

    private PlayerDamageRegistration playerDamageReg;
    private Rigidbody2D rigidbody;
    private bool hittingGround;

    private void Awake()
    {
        // The PlayerDamageRegistration is looked up on the parent, so this object must be a child
        // of it.
        playerDamageReg = transform.parent.GetComponent<PlayerDamageRegistration>();
        rigidbody = GetComponent<Rigidbody2D>();
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {  


        if (collision.gameObject.tag == "Piston")
        {
            Vector2 normalVector = collision.contacts[0].normal;
            Rigidbody2D pistonRB = collision.gameObject.GetComponent<Rigidbody2D>();
            // A piston counts only if it is moving and its velocity lies within 45 degrees of the
            // first contact's normal.
            if (!playerDamageReg.IsInvulnerable &&  pistonRB.velocity != Vector2.zero && Mathf.Abs(Vector2.Angle(normalVector, pistonRB.velocity)) < 45f)
            {
                // Angle converted to radians for Mathf.Cos.
                float pistonPlayerAngle = Vector2.Angle(rigidbody.velocity, pistonRB.velocity) * Mathf.PI / 180;
                float newMagnitude = pistonRB.velocity.magnitude * Mathf.Cos(pistonPlayerAngle);

                // The ratio equals the cosine of the angle, so damage comes when the velocities
                // differ by more than about 18.2 degrees. Moving with the piston gives 1 (no
                // damage); moving perpendicular gives 0 (damage).
                if (newMagnitude / pistonRB.velocity.magnitude < 1f * 0.95f)
                {
                    playerDamageReg.TakeDamage(Vector2.zero, false, 1, false);
                }
                
            }
        }
        else if (collision.gameObject.tag == "Enemy" || collision.collider.tag == "Enemy")
        {
            if (playerDamageReg.IsShielded && PlayerControl.instance.currentState == PlayerControl.State.Ice)
            {
                // The push runs from the player to the enemy's centre and is not normalized, so it
                // grows with distance.
                collision.rigidbody.AddForce((collision.collider.bounds.center - transform.position) * shieldKnockForce);
                AudioManager.Instance.SoundSource.PlayOneShot(shieldKnockSound);
            }

            // TakeDamage is still called after a shield knock; the direction points from the
            // enemy's centre to the player.
            playerDamageReg.TakeDamage(transform.position - collision.collider.bounds.center, true, 1, false);
        }

        //Sound check
        if (!hittingGround)
        {
            if (collision.relativeVelocity.magnitude > 1.5f)
            {
                PlayImpactSound(collision.relativeVelocity.magnitude);
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Any ending contact resets the flag, so the next fast contact plays a sound again.
        hittingGround = false;
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // Damage checks repeat every step while touching; hittingGround keeps the sound from
        // repeating.
        OnCollisionEnter2D(collision);
    }
    


    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only Enemy, Poison and Shadow colliders are handled.
        if (other.transform.tag != "Enemy" && other.transform.tag != "Poison" && other.gameObject.tag != "Shadow")
        {
            return;
        }
        else if (other.gameObject.tag == "Shadow")
        {
            // Rechecked every step through OnTriggerStay2D: true only while the active character's
            // position is inside the shadow collider.
            playerDamageReg.InShadow = other.OverlapPoint(PlayerControl.instance.CurrentCharControl.Position);
        }
        else
        {
            // The second argument is true for enemies and false for poison.
            playerDamageReg.TakeDamage(transform.position - other.transform.position, other.transform.tag != "Poison", 1, false);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        OnTriggerEnter2D(other);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Shadow")
        {
            playerDamageReg.InShadow = false;
        }
    }

    //Sounds
    private void PlayImpactSound(float colMagnitude)
    {
        hittingGround = true;
        // Example: relative speed 5 plays impactSound; 15 plays impactSound2.
        if (colMagnitude < 11f)
        {
            AudioManager.Instance.SoundSource.PlayOneShot(impactSound);
        }
        else
        {
            AudioManager.Instance.SoundSource.PlayOneShot(impactSound2);
        }
    }
}
