/*
 * Runs a ground enemy that turns toward the player after a one-second delay. It sets the
 * animator's IsPlayerDetected from a forward range box plus a line-of-sight check against the
 * Ground layer. While the player is visible, it moves away from them unless its back edge has no
 * ground or its back touches a wall. Facing is stored in the sign of localScale.x and read through
 * direction by every check. The public Shoot spawns a poison bullet at the gun, and contact with a
 * powered-up player passes death to the serialized DamageRegistration.
 */
using System.Collections;
using UnityEngine;

public class Cowboy : MonoBehaviour
{
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private AudioClip gunSound;
    [SerializeField] private Transform eyeTransform;
    [SerializeField] private Transform gunTransform;
    [SerializeField] private DamageRegistration damageReg;

    private float speed = 1f;
    /// <summary>
    /// Multiplies the scale sign in direction; with the value 1, direction equals the sign of
    /// localScale.x.
    /// </summary>
    private float initialSpriteDirection = 1f;
    private float attackDistance = 5f;
    private float turningTime = 1f;

    private Animator animator;
    private bool isTurning = false;
    private Collider2D bodyCollider;
    private PlayerDamageRegistration playerDamageReg;
    private LayerMask groundLayer;

    public float direction
    {
        get { return Mathf.Sign(transform.localScale.x) * initialSpriteDirection; }
        set
        {
            float dirSign = Mathf.Sign(value) * initialSpriteDirection;
            if (Mathf.Sign(transform.localScale.x) == dirSign)
                return;

            // Only the sign of scale.x changes, so the sprite mirrors without resizing.
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * dirSign, transform.localScale.y, transform.localScale.z);
        }
    }

    void Start()
    {
        animator = GetComponent<Animator>();
        bodyCollider = GetComponent<Collider2D>();
        playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
        groundLayer = LayerMask.GetMask("Ground");
    }

    private void Update()
    {
        // isTurning stops a new WaitAndTurn from starting every frame during the one-second wait.
        if (!isTurning && Mathf.Sign(PlayerControl.instance.CurrentCharControl.Position.x - transform.position.x) !=
            Mathf.Sign(direction))
        {
            StartCoroutine(WaitAndTurn());
        }

        bool isVisible = IsPlayerVisible();

        animator.SetBool("IsPlayerDetected", isVisible);
        // When the animator is in Idle and the player is seen, any pending turn is cancelled and
        // isTurning is reset, so a turn can start again on a later frame.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && isVisible)
        {
            isTurning = false;
            StopAllCoroutines();
        }

        if (isVisible && !IsOnEdge(false) && !IsNextToWall(false))
        {
            // Moves opposite to facing at speed units per second, backing away from the player;
            // only the back side is checked for edges and walls.
            transform.position += Vector3.right * direction * -1 * Time.deltaTime * speed;
        }
    }

    private bool IsPlayerInRange()
    {
        if (Debug.isDebugBuild)
        {
            // lower line
            Vector2 point = new Vector2(transform.position.x, bodyCollider.bounds.min.y);
            Debug.DrawLine(point, new Vector2(point.x + direction * attackDistance, point.y), Color.red, Time.deltaTime);
            // upper line
            point.y = bodyCollider.bounds.max.y + 0.5f;
            Debug.DrawLine(point, new Vector2(point.x + direction * attackDistance, point.y), Color.red, Time.deltaTime);
        }
        
        // Example: a cowboy at x=0 facing right sees a player at x=3 (3·1 > 0 and 3 < 5) but not
        // one at x=-3; the player must also be between the collider bottom and 0.5 above its top.
        float distance = PlayerControl.instance.CurrentCharControl.Position.x - transform.position.x; 
        return (!playerDamageReg.IsInvulnerable || playerDamageReg.IsPoweredUp) &&
               direction * distance > 0 && Mathf.Abs(distance) < attackDistance &&
               bodyCollider.bounds.min.y < PlayerControl.instance.CurrentCharControl.Position.y &&
               PlayerControl.instance.CurrentCharControl.Position.y < bodyCollider.bounds.max.y + 0.5f;
    }

    private bool IsPlayerVisible()
    {
        if (!IsPlayerInRange())
            return false;

        Debug.DrawLine(eyeTransform.position, PlayerControl.instance.CurrentCharControl.Position, Color.red, Time.deltaTime);
        // Any Ground-layer hit between the eye and the player blocks sight.
        RaycastHit2D hit = Physics2D.Linecast(eyeTransform.position, PlayerControl.instance.CurrentCharControl.Position, LayerMask.GetMask("Ground"));
        return !hit;
    }

    private bool IsOnEdge(bool frontSide = true)
    {
        float rayLength = 0.1f;
        // frontSide picks the leading bottom corner by facing, and false picks the trailing one;
        // returns true when a 0.1-unit downward ray finds no ground.
        float pointX = (direction > 0) ? bodyCollider.bounds.max.x : bodyCollider.bounds.min.x;
        if (!frontSide)
            pointX = (direction < 0) ? bodyCollider.bounds.max.x : bodyCollider.bounds.min.x;

        Vector2 rayPoint = new Vector2(pointX, bodyCollider.bounds.min.y);
        Debug.DrawLine(rayPoint, new Vector2(rayPoint.x, rayPoint.y - rayLength), Color.green, Time.deltaTime);
        
        return !Physics2D.Raycast(rayPoint, Vector2.up * -1, rayLength, groundLayer);
    }

    private bool IsNextToWall(bool frontSide = true)
    {
        float rayLength = 0.1f;
        float pointX = (direction > 0) ? bodyCollider.bounds.max.x : bodyCollider.bounds.min.x;
        if (!frontSide)
            pointX = (direction < 0) ? bodyCollider.bounds.max.x : bodyCollider.bounds.min.x;
        // The back corner casts backwards, away from the body.
        float castDirection = frontSide ? direction : -direction;

        // Two 0.1-unit rays, from the bottom and the top of the collider, count as a wall if
        // either hits the Ground layer.
        Vector2 rayPoint = new Vector2(pointX, bodyCollider.bounds.min.y);
        Debug.DrawLine(rayPoint, new Vector2(rayPoint.x + rayLength * castDirection, rayPoint.y), Color.green, Time.deltaTime);
        
        // check lower part
        if (Physics2D.Raycast(rayPoint, Vector2.right * castDirection, rayLength, groundLayer))
            return true;
        
        // check upper part
        rayPoint.y = bodyCollider.bounds.max.y;
        Debug.DrawLine(rayPoint, new Vector2(rayPoint.x + rayLength * castDirection, rayPoint.y), Color.green, Time.deltaTime);
        return Physics2D.Raycast(rayPoint, Vector2.right * castDirection, rayLength, groundLayer);
    }  
    
    private IEnumerator WaitAndTurn()
    {
        isTurning = true;
        yield return new WaitForSeconds(turningTime);

        // Reads the current facing and writes it back negated, which mirrors the scale.
        direction *= -1;
        isTurning = false;
    }

    public void Shoot()
    {
        // The muzzle sits 0.7 units ahead of the gun along the facing, at z = 0.
        Vector3 gunPosition = new Vector3(gunTransform.position.x + direction * 0.7f, gunTransform.position.y, 0);
        GameObject bullet = Instantiate(bulletPrefab, gunPosition, Quaternion.identity);

        if (direction < 0)
        {
            // The bullet's direction is set only when facing left; otherwise it keeps the prefab's
            // value.
            bullet.GetComponent<PoisonBullet>().direction = -1;
        }

        AudioManager.Instance.SoundSource.PlayOneShot(gunSound, 0.3f);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Player" && playerDamageReg.IsPoweredUp)
        {
            // DamageRegistration.Die handles effects and removal of the root.
            damageReg.Die();
        }
    }
}
