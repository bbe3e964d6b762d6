/*
 * Tracks an enemy's health and death. When no root is assigned, it walks up the parents to the
 * first one tagged Enemy. Trigger contact with listed hazards lowers Health. Every assignment to
 * Health starts a flashing invulnerability period, and Die runs at zero or below. Die freezes and
 * disables the root's physics, plays the optional sound, particles and flying bolts, triggers the
 * Die animation, and destroys the root after one second.
 */
using UnityEngine;

public class DamageRegistration : MonoBehaviour
{
    [SerializeField] private int _health = 3;
    [SerializeField] private AudioClip dyingSound;
    [SerializeField] private GameObject crashParticles;
    [SerializeField] private GameObject root;
    [SerializeField] private GameObject deathBolt;
    [SerializeField] private GameObject deathBolt2;

    private float invulnerabilityTime = 1.5f;

    private Animator animator;
    private bool isInvulnerable = false;
    private new Renderer renderer;

    private int Health
    {
        get { return _health; }
        set
        {
            // Any assignment starts a new invulnerability coroutine; TakeDamage bypasses the
            // isInvulnerable check that guards the trigger path. Example: health 1, one hit gives
            // 0, and Die runs.
            _health = value;
            StartCoroutine(RecoverFromDamage());
            if (Health <= 0)
            {
                Die();
            }
        }
    }

    private void Awake()
    {
        if (root == null)
        {
            // oldRoot starts null, so the loop runs at least once; for Enemy > Body > this, root
            // becomes Body, which is not tagged Enemy, then Enemy, where it stops.
            var oldRoot = root;
            root = transform.parent.gameObject;
            while (root != oldRoot && root.tag != "Enemy")
            {
                oldRoot = root;
                root = oldRoot.transform.parent.gameObject;
            }
        }
        
        animator = root.GetComponent<Animator>();
        renderer = root.GetComponent<Renderer>();
    }

    public void TakeDamage()
    {
        Health -= 1;
    }

    System.Collections.IEnumerator RecoverFromDamage()
    {
        isInvulnerable = true;

        if (renderer)
        {
            var fadedColor = new Color(1, 1, 1, 0.5f);
            float flashTime = 0.1f;
            
            // Each pass lasts 0.2 s; time takes the values 0, 0.2, …, 1.4, giving 8 passes and
            // about 1.6 s of flashing.
            for (var time = 0f; time < invulnerabilityTime; time += flashTime * 2)
            {
                renderer.material.color = fadedColor;
                yield return new WaitForSeconds(flashTime);

                renderer.material.color = Color.white;
                yield return new WaitForSeconds(flashTime);
            }
        }
        else
        {
            yield return new WaitForSeconds(invulnerabilityTime);
        }

        isInvulnerable = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // OnTriggerStay forwards here, so a hazard that stays in contact hits again as soon as
        // each invulnerability period ends.
        if (isInvulnerable)
            return;
        
        // Hit by chemical water from water reference point
        if (other.transform.tag == "Player" && other.transform.name.StartsWith("Water Ref Point") ||
            other.transform.tag == "Enemy" && other.transform.name == "Explosion(Clone)" ||
            other.transform.tag == "Poison" || other.transform.tag == "Water" ||
            other.transform.name == "PoisonBullet")
        {
            // && binds tighter than ||, so the Player and Enemy tests each pair with their own
            // name check.
            Health -= 1;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        OnTriggerEnter2D(other);
    }

    public void Die()
    {
        PlayerCamera.Instance.PauseShort();
        // Also ends any running flash coroutine.
        StopAllCoroutines();
        // Removes the first MonoBehaviour that GetComponent returns on root.
        Destroy(root.GetComponent<MonoBehaviour>());
        root.GetComponent<Rigidbody2D>().isKinematic = true;
        root.GetComponent<Collider2D>().enabled = false;
        if (dyingSound)
        {
            AudioManager.Instance.SoundSource.PlayOneShot(dyingSound);
        }
        if (crashParticles)
        {
            Instantiate(crashParticles, transform.position, Quaternion.Euler(270, 0, 0));
        }
        if (deathBolt && deathBolt2)
        {
            for (int i = 0; i < 8; i++)
            {
                // Eight bolts, each picking one of the two prefabs; the integer Random.Range
                // excludes its maximum, so force x is in -50..49, y in 0..49 and torque in -10..9.
                int rand = Random.Range(0, 2);

                if (rand == 0)
                {
                    // Instantiate Bolt
                    GameObject tempBolt;
                    tempBolt = Instantiate(deathBolt, transform.position, Quaternion.identity);
                    Rigidbody2D rb1 = tempBolt.GetComponent<Rigidbody2D>();
                    // Apply random force
                    rb1.AddForce(new Vector2(Random.Range(-50, 50), Random.Range(0, 50)));
                    // Apply random torque
                    rb1.AddTorque(Random.Range(-10, 10));
                }
                else
                {
                    // Instantiate Bolt2
                    GameObject tempBolt;
                    tempBolt = Instantiate(deathBolt2, transform.position, Quaternion.identity);
                    Rigidbody2D rb2 = tempBolt.GetComponent<Rigidbody2D>();
                    // Apply random force
                    rb2.AddForce(new Vector2(Random.Range(-50, 50), Random.Range(0, 50)));
                    // Apply random torque
                    rb2.AddTorque(Random.Range(-10, 10));
                }
            }
        }

        animator.SetTrigger("Die");
        Destroy(root, 1);
    }
}
