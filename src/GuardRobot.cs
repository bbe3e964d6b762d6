/*
 * Drives a ground robot that chases the player once they are within maxDistance and otherwise
 * patrols. While patrolling it turns around when a diagonal linecast ahead finds no ground.
 * Collisions with anything other than ground, platforms or the player also make it pause and turn.
 * While canMove is false during a turn, Update does nothing. Contact with the player while the
 * player has IceMovement destroys it and adds achievement progress.
 */
using System.Collections;
using UnityEngine;

public class GuardRobot : MonoBehaviour
{
    public AudioClip crashSound;
    public GameObject crashParticles;
    private int dir;
    public LayerMask layerMask;
    public float speed = 5;
    public float maxDistance = 5;
    private bool canMove = true;
    private bool hasTarget = false;
    private Transform target;
    private float collisionWaitTime = 1;
    AchievementManager achievementManager;

    void Start()
    {
        //if robot spawns facing right then start robot moving right
        //otherwise start moving left
        dir = (transform.localScale.x > 0) ? -1:1;
        if (GameObject.Find("Achievements"))
        {
            achievementManager = GameObject.Find("Achievements").GetComponent<AchievementManager>();
        }
    }

    void Update()
    {
        if (canMove)
        {
            CheckDistance();

            if (hasTarget)
            {
                // While chasing it moves along transform.right, which follows the object's
                // rotation; patrolling uses the world Vector3.right.
                transform.position += transform.right * dir * speed * Time.deltaTime;
            }
            else
            {
                RayCast();
                transform.position += Vector3.right * dir * Time.deltaTime * speed;
            }

        }
    }

    private void RayCast()
    {
        Vector3 newPos;
        RaycastHit2D hit;

        newPos = transform.position;
        // The probe ends 3 units ahead and 2 units down: from (0,0) with dir 1 it reaches (3,-2).
        newPos.x = transform.position.x + (3 * dir);
        newPos.y = transform.position.y - 2;

        hit = Physics2D.Linecast(transform.position, newPos, layerMask);

        if (hit)
        {
            Debug.DrawLine(transform.position, newPos, Color.green);
        }
        else
        {
            Debug.DrawLine(transform.position, newPos, Color.red);
            // WaitAndTurn clears canMove, so Update stops probing and no further turn starts
            // during the one-second wait.
            StartCoroutine(WaitAndTurn());
        }
    }

    private void BounceBack()
    {
        Vector3 dir = Vector3.right * -this.dir;
        dir.y = dir.y + 5;
        dir.x = dir.x * 5;
        dir.Normalize();

        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        GetComponent<Rigidbody2D>().AddForce(dir * 80);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        //if( touching anything BUT ground & platform OR the player (!only for friendly fire settings...)
        if (other.transform.tag != "Ground" && other.transform.tag != "OneWayPlatform" &&
            other.transform.tag != "Player")
        {
            //Go start coroutine WaitAndTurn()
            StartCoroutine(WaitAndTurn());
        }
    }

    private void CheckDistance()
    {
        // The player is looked up by tag every frame; without one, hasTarget keeps its last value.
        GameObject player = GameObject.FindWithTag("Player");

        if (!player)
            return;
        
        target = player.transform;
        if (Vector3.Distance(transform.position, target.position) < maxDistance)
        {
            hasTarget = true;

            // If the x positions are equal, dir stays as it was.
            if (target.position.x < transform.position.x)
            {
                dir = -1;
            }
            else if (target.position.x > transform.position.x)
            {
                dir = 1;
            }
        }
        else
        {
            hasTarget = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Player")
        {
            GameObject player = GameObject.FindWithTag("Player");
            // The robot only dies if the object tagged Player currently has an IceMovement
            // component.
            if(player.GetComponent<IceMovement>())
                Die();
        }
    }

    private void Die()
    {
        //Sound Effect
        if (crashSound && Volume.SoundEnabled)
        {
            AudioSource.PlayClipAtPoint(crashSound, transform.position, 1);
        }

        //Instantiate Particle Effect
        if (crashParticles)
        {
            Instantiate(crashParticles, transform.position, Quaternion.Euler(270, 0, 0));
        }

        if (achievementManager)
        {
            achievementManager.AddProgressToAchievement("Robot Destroyer", 1);
            achievementManager.AddProgressToAchievement("Mechano-Mayhem", 1);
        }
        Destroy(gameObject);
    }

    private IEnumerator WaitAndTurn()
    {
        //well, i dont can move right now...
        canMove = false;

        yield return new WaitForSeconds(collisionWaitTime);

        //Drive to other side
        dir = dir * -1;
        // Negating scale.x mirrors the sprite together with the new dir.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);

        //well, now/i can has move...
        canMove = true;
    }           
}
