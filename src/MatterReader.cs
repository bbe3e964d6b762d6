/*
 * Activates its engine after the player stays in the trigger for two seconds in CorrectState, or,
 * for a laser reader, after LaserRead. Read sets the IsReading animation and the read sound, then
 * calls ActivateEngine, mutes the reader, disables its collider and plays the activate sound once.
 * Leaving the trigger, or a player state change outside laser mode, stops every coroutine and
 * resets the animation and sound.
 */
using UnityEngine;
using System.Collections;

public class MatterReader : Engine {
	
	[SerializeField]
	private PlayerControl.State CorrectState;
	[SerializeField]
	private SpriteRenderer signRenderer;
	[SerializeField]
	private Sprite[] signSprites;
	[SerializeField]
	private AudioClip readSound;
	[SerializeField]
	private AudioClip activateSound;
	public bool laserReader = false;

	private bool isReading = false;
	private bool activatePlayedOnce = false;
	private AudioSource readerAudioSource;

	private const int LASER = 3;

	private void Start () 
	{
		base.Start();	
		PlayerControl.instance.OnStateChanged+=OnPlayerStateChanged;
		// Laser readers show sprite index 3; otherwise the CorrectState index is used only if the
		// array is long enough.
		if (laserReader) {
			signRenderer.sprite = signSprites [LASER];
		} else if (signSprites.Length > (int)CorrectState)
			signRenderer.sprite = signSprites [(int)CorrectState];
		readerAudioSource = GetComponent<AudioSource> ();
		readerAudioSource.clip = readSound;
	}
	
	private void OnDestroy()
	{
		base.OnDestroy();
		PlayerControl.instance.OnStateChanged-=OnPlayerStateChanged;
	}
	
	private void OnPlayerStateChanged(PlayerControl.State previous,PlayerControl.State current)
	{
		if (isReading && !laserReader) {
			StopAllCoroutines();
			EngineAnimation.SetBool("IsReading", false);
			readerAudioSource.Stop ();
		}
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		// In the Water state only the collider named Water Central Ref Point counts, so other
		// player colliders neither start nor stop a read.
		if(laserReader || other.transform.tag!="Player" || (PlayerControl.instance.currentState!=CorrectState) 
		   || (PlayerControl.instance.currentState==PlayerControl.State.Water && other.name!="Water Central Ref Point"))
			return;
		StartCoroutine(Read());
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if(laserReader || other.transform.tag!="Player" || (PlayerControl.instance.currentState==PlayerControl.State.Water && other.name!="Water Central Ref Point"))
			return;
		StopAllCoroutines();
		EngineAnimation.SetBool("IsReading", false);
		readerAudioSource.Stop();
	}

	public void LaserRead(){
		if(laserReader && !isReading)
			StartCoroutine(Read());
	}
	
	private IEnumerator Read()
	{
		float readTimeLimit=2f;
		float readTime=0f;
		float soundElapsed=0f;
		isReading=true;
		EngineAnimation.SetBool("IsReading", true);
		if (!readerAudioSource.isPlaying) {
			readerAudioSource.Play();	
		}

		soundElapsed += Time.deltaTime;
		// Uses scaled frame time, so a timeScale of 0 holds the read.
		while(readTime<readTimeLimit)
		{
			yield return null;
			readTime+=Time.deltaTime;
		}
		ActivateEngine(true);
		readerAudioSource.mute = true;

		// With the collider off, no further trigger events arrive, so a read cannot start again.
		GetComponent<Collider2D>().enabled = false;
		isReading=false;
		EngineAnimation.SetBool("IsReading", false);
		if (!activatePlayedOnce) {
			activatePlayedOnce = true;
			AudioManager.Instance.SoundSource.PlayOneShot (activateSound);
		}
	}
}
