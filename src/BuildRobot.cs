using UnityEngine;
using System.Collections;

/// <summary>
/// Walks sideways and reverses after a pause at ledges or non-ground obstacles; dies when the
/// Water-state player touches it or it enters water.
/// </summary>
public class BuildRobot : MonoBehaviour {
    private int dir;
    public float speed = 5;
    private bool canMove = true;
    private float collisionWaitTime = 1f;

    public AudioClip crashSound;
    public GameObject crashParticles;

    private PlayerControl playerControl;

    public LayerMask layerMask; // What layer counts as being walkable

    private AchievementManager achievementManager;

    // Use this for initialization
    void Start() {
        // Positive x scale means the sprite faces left, so movement starts at -1.
        dir = transform.localScale.x > 0 ? -1 : 1;

        if (GameObject.Find("Achievements")) {
            achievementManager = GameObject.Find("Achievements").GetComponent<AchievementManager>();
        }

        playerControl = GameObject.Find("Player").GetComponent<PlayerControl>();
    }

    void Update() {
        if (canMove) {
            // The ledge check runs every frame before moving; once it fails, canMove stops further
            // checks until the turn ends.
            RayCast();
            transform.position += Vector3.right * dir * Time.deltaTime * speed;
        }
    }

    void RayCast() {
        // Raycast in the walking direction by 1 down to see if there is walkable tile below.
        Vector3 rayCastPos = transform.position;
        // Probes one unit ahead and one down for walkable layers.
        rayCastPos.x += dir * 1;
        rayCastPos.y -= 1;
        bool structureFound = Physics2D.Linecast(transform.position, rayCastPos, layerMask);

        if (structureFound) {
            Debug.DrawLine(transform.position, rayCastPos, Color.green);
        } else {
            Debug.DrawLine(transform.position, rayCastPos, Color.red);
        }

        if (!structureFound) {
            StartCoroutine(WaitAndTurn());
        }
    }

    void OnCollisionEnter2D(Collision2D other) {
        // Ground, one-way platforms and the player never cause a turn; while a turn waits, no hit
        // starts another.
        if (canMove && other.transform.tag != "Ground" && other.transform.tag != "OneWayPlatform" && other.transform.tag != "Player") {
            StartCoroutine(WaitAndTurn());
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.transform.tag == "Player") {
            if (playerControl.currentState == PlayerControl.State.Water) {
                Die();
            }
        }

        if (other.transform.tag == "Water") {
            Die();
        }
    }

    void Die() {
        if (crashSound && Volume.SoundEnabled) {
            AudioSource.PlayClipAtPoint(crashSound, transform.position, 1.0f);
        }

        if (crashParticles) {
            Instantiate(crashParticles, transform.position, Quaternion.Euler(270, 0, 0));
        }

        if (achievementManager) {
            achievementManager.AddProgressToAchievement("Robot Destroyer", 1);
            achievementManager.AddProgressToAchievement("Mechano-Mayhem", 1);
        }

        Destroy(gameObject);
    }

    IEnumerator WaitAndTurn() {
        canMove = false;
        yield return new WaitForSeconds(collisionWaitTime);
        dir = dir * -1;
        // Flipping the scale keeps the facing in step with dir, matching the check in Start.
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
        canMove = true;
    }
}
