/*
 * Plays a one-time rescue effect when the player touches the object, then fades it out and
 * destroys it after one-second delays.
 */
using UnityEngine;

public class Fauna : MonoBehaviour
{
	public AudioClip pickUpSound;
	public GameObject pickUpParticles; 

	Animator animator;
	bool done;

	void Start()
	{
		animator = GetComponent<Animator>();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player" && !done)
		{
			// Set first so that repeated trigger contacts during the fade sequence do nothing.
			done = true;
			
			if (pickUpParticles)
			{
				Instantiate(pickUpParticles, transform.position, Quaternion.identity);
			}

			if (pickUpSound)
			{
				AudioManager.Instance.SoundSource.PlayOneShot(pickUpSound);
			}
			
			animator.SetBool("Saved", true);
			
			Invoke("FadeOut", 1f);
		}
	}

	void FadeOut(){
		animator.SetBool("TimeToFade", true);	
		Invoke("Destroy", 1f);
	}

	void Destroy(){
		Destroy(gameObject);
	}
}
