/*
 * Parents the player's current character to this platform while it is in the trigger so it rides
 * along. The previous parent is kept in oldParent and restored on exit, on a player state change
 * or on death. A non-null oldParent marks that a character is being carried.
 */
using UnityEngine;

public class MovingPlatformTriggerCollider : MonoBehaviour {

	[SerializeField]
	private bool movePlayerWithPlatform = true;
	Transform oldParent;

	void Start()
	{
		PlayerControl.instance.OnStateChanged+=OnPlayerStateChanged;
		PlayerControl.instance.OnPlayerDied+=OnPlayerDied;
	}

	private void OnDestroy()
	{
		PlayerControl.instance.OnStateChanged-=OnPlayerStateChanged;
		PlayerControl.instance.OnPlayerDied-=OnPlayerDied;
	}
	
	private void OnPlayerStateChanged(PlayerControl.State oldState,PlayerControl.State newState)
	{
		if(oldParent)
		{
			// Restores the character of the state being left, since that character was the one
			// parented here.
			PlayerControl.instance.charScripts [(int)oldState].SetParent(oldParent);
			oldParent = null;
		}
	}
	
	private void OnPlayerDied()
	{
		if(oldParent)
		{
			PlayerControl.instance.CurrentCharControl.SetParent(oldParent);
			oldParent=null;
		}
	}

	void OnTriggerEnter2D (Collider2D other) 
	{
		// A second entry while already carrying is ignored, so oldParent keeps the original
		// parent.
		if (!movePlayerWithPlatform || (other.gameObject.tag != "Player") || (oldParent)) return;
		if (PlayerControl.instance.currentState == PlayerControl.State.Water &&
		    other.gameObject.name != "Water Central Ref Point")
			return;
		oldParent = other.transform.parent;
		PlayerControl.instance.CurrentCharControl.SetParent(transform);
	}	

	void OnTriggerExit2D (Collider2D other)
	{
		if (!movePlayerWithPlatform || (other.gameObject.tag != "Player") || (!oldParent)) return;
		if (PlayerControl.instance.currentState == PlayerControl.State.Water &&
		    other.gameObject.name != "Water Central Ref Point")
			return;
		PlayerControl.instance.CurrentCharControl.SetParent(oldParent);
		oldParent = null;
	}
}
