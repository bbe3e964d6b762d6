/*
 * Drives a floating robot that either orbits CenterPoint or drifts in a small oscillating pattern.
 * It dies when a trigger touches an object with IceMovement or one tagged Pickable. On death it
 * plays the crash sound if sound is enabled, spawns particles, adds progress to two achievements
 * when an Achievements object exists, and destroys itself.
 */
using UnityEngine;

public class FlyingRobot : MonoBehaviour {
    public AudioClip crashSound;
    public GameObject crashParticles;
    private int dir;
    private bool canMove = true;
    public float hoverSpeed = 4f;
    public float amplitudeX = 0.001f;
    public float amplitudeY = 0.01f;
    public bool rotateAroundPoint;
    public Transform CenterPoint;
    private float x;
    private float y;
    private float t;
    AchievementManager achievementManager;

	// Use this for initialization
	void Start () {
        // Positive scale.x gives -1; dir only sets the sign of the orbit axis.
        dir = (transform.localScale.x > 0) ? -1 : 1;
        x = transform.localPosition.x;
        y = transform.localPosition.y;
        
        if (GameObject.Find("Achievements"))
        {
            achievementManager = GameObject.Find("Achievements").GetComponent<AchievementManager>();
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(canMove)
        {
            if(rotateAroundPoint)
            {
                if(CenterPoint)
                {
                    // The orbit advances hoverSpeed degrees per second; the rotation reset keeps
                    // the sprite upright while only its position circles.
                    transform.RotateAround(CenterPoint.position, Vector3.forward * dir, hoverSpeed * Time.deltaTime);
                    transform.rotation = Quaternion.identity;
                }
            }
            else
            {
                UpdateHover();
            }
        }
	}

    void UpdateHover()
    {
        t += Time.deltaTime;
        // The offsets are added to the position every frame rather than set; they repeat with a
        // period of 2π/hoverSpeed, about 1.57 s at the default 4.
        x = amplitudeX * Mathf.Cos(hoverSpeed * t);
        y = amplitudeY * Mathf.Sin(hoverSpeed * t);
        transform.localPosition += new Vector3(x, y, 0f);
    }    

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<IceMovement>() || other.gameObject.tag == "Pickable")
        {
            //DIE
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
}
