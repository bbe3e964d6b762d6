/*
 * Makes a scene object a pickup: when the player enters its trigger, the configured collectible is
 * added to the player's stats, optional particles and sound play, and the object is destroyed.
 */
using UnityEngine;

public class CollectibleTrigger : MonoBehaviour {

    [SerializeField]
    Collectible.CollectibleType Type;

    [SerializeField]
    private AudioClip pickUpSound;

    [SerializeField]
    private GameObject pickUpParticles;

    void OnTriggerEnter2D (Collider2D other) 
    {
        if (other.gameObject.tag != "Player")
        {
            return;
        }
        PlayerControl.instance.Stats.AddCollectible(new Collectible(Type), 1);
    
        if (pickUpParticles)
        {
            Instantiate(pickUpParticles, transform.position, Quaternion.identity);
        }

        if (pickUpSound)
        {
            AudioManager.Instance.SoundSource.PlayOneShot(pickUpSound);
        }
        Destroy(gameObject);
    }

}
