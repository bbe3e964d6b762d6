/*
 * Drives a flying enemy that patrols between its start position and a serialized end point on a
 * sine-shaped path. When the player is in a narrow column below it, it drops onto them. After a
 * drop it either climbs back and patrols again when it hits the player, or is stunned for 5
 * seconds when it lands on ground. The public State field decides what Update and the collision
 * handlers react to. Each switch calls StopAllCoroutines before starting the next coroutine, so
 * only one movement coroutine runs at a time. BulbeeDamageReg on a child collider calls Die and
 * Recover as well.
 */
using System.Collections;
using UnityEngine;

public class Bulbee : MonoBehaviour
{
    [SerializeField] private Transform patrolEndPoint;
    [SerializeField] private AudioClip deathSound;

    [SerializeField] private float speed = 3f;
    [SerializeField] private float attackDistance = 4f;

    public enum BulbeeState
    {
        Patrolling,
        Attacking,
        Stunned,
        Dying,
    }

    /// <summary>
    /// Public so BulbeeDamageReg can read it; Update starts an attack only while Patrolling, and
    /// collisions react only while Attacking.
    /// </summary>
    [HideInInspector] public BulbeeState State;
    /// <summary>
    /// Raised from Die with this game object; the Dying guard in Die keeps it from firing twice.
    /// </summary>
    public event SnorlaxTerroristBehavior.EnemyDied BulbeeDied;

    private AudioSource audio3D;
    private Animator animator;
    private Rigidbody2D rigidbody;
    private PlayerDamageRegistration playerDamageReg;
    private Vector3 patrolStartPosition;
    private Vector3 patrolEndPosition;
    /// <summary>
    /// The patrol point currently being flown to; ResumePatrol also climbs back to its height.
    /// </summary>
    private Vector3 lastPatrolTarget;

    /// <summary>
    /// Facing is stored as the sign of localScale.x; the setter only flips the sign and keeps the
    /// magnitude, so a scale.x of 2 set to -1 becomes -2.
    /// </summary>
    private float direction
    {
        get { return Mathf.Sign(transform.localScale.x); }
        set
        {
            float dirSign = Mathf.Sign(value);
            if (Mathf.Sign(transform.localScale.x) == dirSign)
                return;
            
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * dirSign, transform.localScale.y,
                transform.localScale.z);
        }
    }

    void Start()
    {
        // Orders the two ends so patrolStartPosition is the left one: at x=0 with the end point at
        // x=5, start is the own position and end is the point; with the end point at x=-5 they
        // swap.
        patrolStartPosition = patrolEndPoint.position.x > transform.position.x ? transform.position : patrolEndPoint.position;
        patrolEndPosition = patrolEndPoint.position.x > transform.position.x ? patrolEndPoint.position : transform.position;
        lastPatrolTarget = patrolEndPosition;
        audio3D = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        rigidbody = GetComponent<Rigidbody2D>();
        // PlayerControl.instance must already exist when Start runs.
        playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();

        StartCoroutine(Patrol());
    }

    void Update()
    {
        // show lines for debug only 
        if (Debug.isDebugBuild)
        {
            // Draws the detection column: 0.5 units wide, centred on the enemy, reaching
            // attackDistance below it.
            Vector3 center = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
            Vector3 hitPoint = new Vector3(center.x, center.y - attackDistance, center.z);
            Debug.DrawLine(center, hitPoint, Color.red, Time.deltaTime); // left line
            center.x = center.x + 0.5f;
            hitPoint.x = center.x;
            Debug.DrawLine(center, hitPoint, Color.red, Time.deltaTime); // right line
        }

        // check if player's position is within the attack range 
        if (State == BulbeeState.Patrolling &&
            transform.position.x - 0.25f < PlayerControl.instance.CurrentCharControl.Position.x &&
            PlayerControl.instance.CurrentCharControl.Position.x < transform.position.x + 0.25f &&
            PlayerControl.instance.CurrentCharControl.Position.y < transform.position.y &&
            transform.position.y - PlayerControl.instance.CurrentCharControl.Position.y <= attackDistance)
        {
            // Attacks only if the player can currently take damage, or is powered up.
            if (!playerDamageReg.IsInvulnerable || playerDamageReg.IsPoweredUp)
            {
                // Stops Patrol so its per-frame position writes do not fight the physics-driven
                // drop.
                StopAllCoroutines();
                Attack();
            }
        }

        // mute when paused 
        if (Time.timeScale == 0 && !audio3D.mute)
        {
            // Mutes while the game is paused; it unmutes only in Patrolling, so the mute set by
            // Recover during a stun is kept.
            audio3D.mute = true;
        }
        else if (Time.timeScale > 0 && State == BulbeeState.Patrolling)
        {
            audio3D.mute = false;
        }
    }

    private IEnumerator Patrol()
    {
        State = BulbeeState.Patrolling;

        while (true)
        {
            // Exact float comparison ends the loop, because MoveTowards returns the target exactly
            // once it is within one step.
            while (transform.position.x != lastPatrolTarget.x)
            {
                // move toward the last target without deviation 
                float x = Mathf.MoveTowards(transform.position.x, lastPatrolTarget.x, speed * Time.deltaTime);
                // follow the curve using sine function
                float y = patrolStartPosition.y + 0.5f * Mathf.Sin(x - patrolStartPosition.x);
                // Height follows the x position: y = start.y + 0.5·sin(x − start.x), so at x =
                // start.x + π/2 the enemy is 0.5 above the start height.
                transform.position = new Vector3(x, y, transform.position.z);
                yield return null;
            }

            // update the next target
            lastPatrolTarget = patrolStartPosition == lastPatrolTarget ? patrolEndPosition : patrolStartPosition;
            // After arriving it targets the other end and faces left (-1) when heading back to the
            // left end.
            direction = lastPatrolTarget == patrolStartPosition ? -1 : 1;
        }
    }

    private void Attack()
    {
        State = BulbeeState.Attacking;
        
        animator.SetTrigger("Attack");
        // Gives movement to the physics engine for the drop; ResumePatrol and Recover make the
        // body kinematic again.
        rigidbody.isKinematic = false;
    }

    public IEnumerator ResumePatrol()
    {
        // Set at once, so Update can start a new attack while the enemy is still climbing.
        State = BulbeeState.Patrolling;
        
        rigidbody.isKinematic = true;
        audio3D.mute = false;

        // fly backed up to the last target
        while (transform.position.y != lastPatrolTarget.y)
        {
            float y = Mathf.MoveTowards(transform.position.y, lastPatrolTarget.y, speed * Time.deltaTime);
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
            yield return null;
        }
        
        // Patrol continues from lastPatrolTarget; this coroutine must itself have been started
        // with StartCoroutine on this object.
        StartCoroutine(Patrol());
    }

    public IEnumerator Recover()
    {
        rigidbody.isKinematic = true;
        State = BulbeeState.Stunned;
        audio3D.mute = true;
        // The Enemy tag is removed for the 5 s stun and restored before climbing back.
        gameObject.tag = "Untagged";
        
        animator.SetBool("IsStunned", true);
        
        yield return new WaitForSeconds(5f);
        
        animator.SetBool("IsStunned", false);
        gameObject.tag = "Enemy";
        StartCoroutine(ResumePatrol());
    }

    public void Die()
    {
        if (State == BulbeeState.Dying)
            return;
        StopAllCoroutines();
        State = BulbeeState.Dying;
        animator.SetTrigger("Die");
        rigidbody.isKinematic = true;
        AudioManager.Instance.SoundSource.PlayOneShot(deathSound, 0.7f);

        if (BulbeeDied != null)
        {
            BulbeeDied.Invoke(gameObject);
        }

        // The object stays for 1 second after the Die trigger and sound before it is destroyed.
        Destroy(gameObject, 1f);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A powered-up player kills it on contact in any state; Die sets Dying, so the Attacking
        // branches below are skipped.
        if (collision.transform.tag == "Player" && playerDamageReg.IsPoweredUp)
        {
            Die();
        }

        if (State == BulbeeState.Attacking && collision.gameObject.tag == "Player")
        {
            animator.SetTrigger("HitPlayer");
            // Cancels any running coroutine before the climb back, so two movement coroutines
            // never overlap.
            StopAllCoroutines();
            StartCoroutine(ResumePatrol());
        }
        else if (State == BulbeeState.Attacking && collision.gameObject.tag == "Ground")
        {
            // Landing on ground during an attack leads to the stun instead of an immediate climb.
            StopAllCoroutines();
            StartCoroutine(Recover());
        }
    }
}
