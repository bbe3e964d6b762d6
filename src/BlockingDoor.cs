/*
 * Slides this object to targetPosition when an activation call names its own game object. Any
 * earlier slide is stopped, an optional sound plays once, and a coroutine then steps the position
 * every frame until it arrives.
 */
using System.Collections;
using UnityEngine;

public class BlockingDoor : EngineTarget
{
	[SerializeField]
	private Vector3 targetPosition;

	[SerializeField]
	private AudioClip doorSound;

	[SerializeField]
	private float openingTime = 2.0f;
	
	protected override void ActivateTask(GameObject obj, bool activate = true)
	{
		if( obj != gameObject)
		{
			return;
		}

		StopAllCoroutines();

		if (doorSound)
		{
			AudioManager.Instance.SoundSource.PlayOneShot(doorSound);
		}

		StartCoroutine(OpenDoor(openingTime));
	}

	private IEnumerator OpenDoor(float openingTime)
	{
		while(transform.position != targetPosition)
		{
			// MoveTowards never overshoots, so the loop ends exactly on targetPosition;
			// openingTime is the speed in units per second, so 2 covers 2 units each second.
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * openingTime);
			yield return null;
		}
	}
}
