/*
 * An enemy that walks the way its x scale faces, pauses and turns around at ledges or walls, and
 * charges at triple speed with its attack animation while the player is ahead and within reach.
 * Update runs the turn check, the attack check and the step each frame, but only while canMove is
 * true, which WaitAndTurn clears during its pause. Contact with a powered-up player kills it
 * through damageReg.
 */
using UnityEngine;
using System.Collections;

public class Birdman : MonoBehaviour {
    [SerializeField]
    private BoxCollider2D bodyCollider;
    [SerializeField]
    private AudioClip[] attackSounds;
    [SerializeField]
    private DamageRegistration damageReg;
    private PlayerControl playerControl;
    private PlayerDamageRegistration playerDamageReg;
    private Animator birdAnimator;
    private LayerMask groundLayer;
    private float speed = 1;
    private bool canMove = true;
    /// <summary>
    /// Facing is stored as the sign of the x scale, so turning also mirrors the sprite; Mathf.Sign
    /// gives 1 for zero, so a zero counts as facing right.
    /// </summary>
    private float direction {
        get {
            return Mathf.Sign(transform.localScale.x);
        }
        // Only the sign of the value matters, and the scale keeps its magnitude; it is rewritten
        // only when the facing actually changes.
        set {
            var newDirection = Mathf.Sign(value);
            if (Mathf.Sign(transform.localScale.x) != newDirection) {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * newDirection, transform.localScale.y, transform.localScale.z);
            }
            return;
        }
    }
    private float turningWaitTime = 1;
    private float attackDistance = 3;

    /// <summary>
    /// Looks up the scene object named Player once; the attack and collision checks read the two
    /// components cached here.
    /// </summary>
    private void Start() {
        var player = GameObject.Find("Player");
        playerControl = player.GetComponent<PlayerControl>();
        playerDamageReg = player.GetComponent<PlayerDamageRegistration>();
        birdAnimator = GetComponent<Animator>();
        groundLayer = LayerMask.GetMask("Ground");
    }

    private void Update() {
        if (canMove) {
            CheckForMove();
            CheckForAttack();
            Patrol();
        }
    }

    private void Patrol() {
        transform.position += Vector3.right * direction * Time.deltaTime * speed;
    }

    /// <summary>
    /// Casts 0.1 units down from the leading bottom corner of the collider; no Ground hit means the
    /// next step would leave the floor.
    /// </summary>
    private bool IsOnEdge() {
        float distance = 0.1f;
        float x_pos = (direction > 0) ? bodyCollider.bounds.max.x : bodyCollider.bounds.min.x;
        var raycastStart = new Vector2(x_pos, bodyCollider.bounds.min.y);
        Debug.DrawLine(raycastStart, new Vector2(raycastStart.x, raycastStart.y - distance), Color.green, Time.deltaTime);
        return Physics2D.Raycast(raycastStart, Vector2.up * -1, distance, groundLayer) ? false : true;
    }

    /// <summary>
    /// Casts 0.1 units forward from the leading edge, first at the collider's bottom and then at
    /// its top, so a wall blocking only one height is still found.
    /// </summary>
    private bool IsFacingWall() {
        float distance = 0.1f;
        float x_pos = (direction > 0) ? bodyCollider.bounds.max.x : bodyCollider.bounds.min.x;
        var raycastStart = new Vector2(x_pos, bodyCollider.bounds.min.y);
        Debug.DrawLine(raycastStart, new Vector2(raycastStart.x + distance * direction, raycastStart.y), Color.green, Time.deltaTime);
        bool result = Physics2D.Raycast(raycastStart, Vector2.right * direction, distance, groundLayer);
        if (result) return true;
        raycastStart.y = bodyCollider.bounds.max.y;
        Debug.DrawLine(raycastStart, new Vector2(raycastStart.x + distance * direction, raycastStart.y), Color.green, Time.deltaTime);
        return Physics2D.Raycast(raycastStart, Vector2.right * direction, distance, groundLayer);
    }

    /// <summary>
    /// WaitAndTurn clears canMove before its first yield, so Update stops calling this until the
    /// turn is done and only one turn runs at a time.
    /// </summary>
    private void CheckForMove() {
        if (IsOnEdge() || IsFacingWall()) {
            StartCoroutine(WaitAndTurn());
        }
    }

    private void CheckForAttack() {
        if (Debug.isDebugBuild) {
            var raycastStart = new Vector2(transform.position.x, bodyCollider.bounds.min.y);
            Debug.DrawLine(raycastStart, new Vector2(raycastStart.x + direction * attackDistance, raycastStart.y), Color.red, Time.deltaTime);

            raycastStart.y = bodyCollider.bounds.max.y + 0.5f;
            Debug.DrawLine(raycastStart, new Vector2(raycastStart.x + direction * attackDistance, raycastStart.y), Color.red, Time.deltaTime);
        }

        // Signed horizontal offset to the player; times direction it is positive only when the
        // player is in front. Example: facing left (-1), bird at x 4, player at x 2 gives -2,
        // product 2, and 2 < 3, so the reach test passes.
        float playerDistance = playerControl.CurrentCharControl.Position.x - transform.position.x;
        // The player must also be attackable (not invulnerable, or powered up) and between the
        // collider's bottom and half a unit above its top, the band the debug lines draw.
        bool shouldAttack = (!playerDamageReg.IsInvulnerable || playerDamageReg.IsPoweredUp) &&
            direction * playerDistance > 0 && Mathf.Abs(playerDistance) < attackDistance &&
            bodyCollider.bounds.min.y < playerControl.CurrentCharControl.Position.y &&
            playerControl.CurrentCharControl.Position.y < bodyCollider.bounds.max.y + 0.5f;

        // The sound plays only on the frame the Attack flag turns on.
        if (shouldAttack && !birdAnimator.GetBool("Attack")) {
            PlayAttackSound();
        }

        birdAnimator.SetBool("Attack", shouldAttack);
        speed = shouldAttack ? 3 : 1;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so every index is valid; an empty array
    /// plays nothing.
    /// </summary>
    private void PlayAttackSound() {
        if (attackSounds.Length > 0) {
            AudioManager.Instance.SoundSource.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
        }
    }

    private IEnumerator WaitAndTurn() {
        canMove = false;
        yield return new WaitForSeconds(turningWaitTime);
        direction *= -1;
        canMove = true;
    }

    /// <summary>
    /// Only a powered-up player kills the bird; other contact does nothing here.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.transform.tag == "Player") {
            if (playerDamageReg.IsPoweredUp) {
                damageReg.Die();
            }
        }
    }
}
