/*
 * On the first Player-tagged contact, stops the level timer. Level 0 then fades to black and loads
 * TutorialCutscene, and any other level prints the player's score.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour {

	public string nextScene;

	private bool levelClear;

	void OnTriggerEnter2D(Collider2D col) {
		if(!levelClear && col.gameObject.tag == "Player") {
			// Set before EndLevel, so further contacts before the component is gone do nothing.
			levelClear = true;
			EndLevel();
		}
	}

	void EndLevel() 
	{

		Timer.Instance.StopTimer();

		if (LevelSelection.CurrentLevel == 0)
		{
			CameraFade.StartAlphaFade(Color.black, false, 1, 0f, delegate { Application.LoadLevel("TutorialCutscene"); });
		}
		else
		{
			PlayerControl.instance.GetComponent<Stats>().PrintScore();    
		}

		// Removes only this component; the game object stays.
		Destroy (this);
	}
}
