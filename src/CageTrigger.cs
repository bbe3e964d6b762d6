/*
 * Opens a cage when the player enters it holding a key. The door animates, optional particles and
 * sound play at the captive, the captive's animator starts, and one rescue collectible is
 * credited.
 */
using UnityEngine;

public class CageTrigger : MonoBehaviour {
    public AudioClip openSound;
    public GameObject openParticles;

    private GameObject friend;
    private Animator friendAnimator;
    private Animator animator;

    private void Awake() {
        friend = transform.FindChild("friend").gameObject;
        friendAnimator = friend.GetComponent<Animator>();
        animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D other) {

        if (other.gameObject.tag != "Player" || !PlayerControl.instance.Stats.HasKey()) {
            return;
        }

        // Disabling the collider makes the rescue happen only once, even if the player leaves and
        // comes back in.
        GetComponent<Collider2D>().enabled = false;

        animator.SetTrigger("OpenDoor");
        if (openParticles) {
            Instantiate(openParticles, friend.transform.position, Quaternion.identity);
        }
        if (openSound) {
            AudioManager.Instance.SoundSource.PlayOneShot(openSound);
        }

        friendAnimator.enabled = true;

        PlayerControl.instance.Stats.AddCollectible(new Collectible(Collectible.CollectibleType.Rescuee), 1);
    }
}
