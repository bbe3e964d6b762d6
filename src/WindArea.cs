/*
 * A wind zone that pushes the player while they are inside and plays wind sounds, with its child
 * leaf particles driven by the same force. Each trigger stay applies ten times the (forceX,
 * forceY) vector and starts a sound coroutine when none is playing.
 */
using System.Collections;
using UnityEngine;

public class WindArea : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] windSound;
    
    public float forceX;
    public float forceY;
    public float maxVelocity;
    
    private bool soundPlaying;
    private ParticleAnimator leafAnimator;

    private void Awake()
    {
        leafAnimator = GetComponentInChildren<ParticleAnimator>();
        leafAnimator.force = new Vector2(forceX, forceY);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag != "Player")
            return;
        
        // As with water, in the Water state only the central reference point receives the force.
        if (PlayerControl.instance.currentState != PlayerControl.State.Water || other.gameObject.name == "Water Central Ref Point")
            PlayerControl.instance.CurrentCharControl.AddExternalForce(new Vector2(forceX, forceY) * 10f, true);
        
        if (!soundPlaying)
        {
            soundPlaying = true;
            StartCoroutine(PlayWindSound());
        }
    }

    IEnumerator PlayWindSound()
    {
        // The integer Random.Range excludes its maximum, so the index is 0 or 1 and windSound
        // needs at least two clips.
        int soundIndex = Random.Range(0, 2);
        AudioManager.Instance.SoundSource.PlayOneShot(windSound[soundIndex]);
        yield return new WaitForSeconds(windSound[soundIndex].length);
        // Cleared after the clip's length, so a later stay can start the next sound.
        soundPlaying = false;
    }
}
