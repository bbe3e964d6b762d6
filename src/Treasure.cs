/*
 * Pickup that, on touching the player, spawns optional particles, plays an optional sound at its
 * position when sound is enabled, then destroys itself.
 */
using UnityEngine;

public class Treasure : MonoBehaviour {
    public AudioClip pickUpSound;
    public GameObject pickUpParticles;

    void OnTriggerEnter2D (Collider2D other) {
        if (other.gameObject.tag == "Player")
        {
            if (pickUpParticles)
            {
                Instantiate(pickUpParticles, transform.position, Quaternion.identity);
            }
            if (pickUpSound && Volume.SoundEnabled)
            {
                AudioSource.PlayClipAtPoint(pickUpSound, transform.position);
            }
            Destroy(gameObject);
        }
    }
}
