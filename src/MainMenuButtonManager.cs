/*
 * Main menu controller built on touch zones. Start disables and hides every zone. Update counts
 * initialWaitTime down by frame time and then enables and shows them all. After that, a press on
 * an enabled zone fades the screen to black and loads the matching scene. The pressedButton flag
 * then stops any further menu input, so a second scene load is not queued.
 */
using UnityEngine;

public class MainMenuButtonManager : MonoBehaviour
{
	private bool buttonsVisible;
	private bool pressedButton;

	public float initialWaitTime = 2.0f;
	
	// Use this for initialization
	void Start ()
	{
		HideButtons();
		buttonsVisible = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (buttonsVisible == false)
		{
			// initialWaitTime is consumed in place, so setting it in the inspector sets the delay
			// before the buttons appear.
			initialWaitTime -= Time.deltaTime;
			if (initialWaitTime < 0)
			{
				ShowButtons();
				buttonsVisible = true;
			}
		}

		if (pressedButton == false)
		{
			// The Enabled check makes sure presses are ignored while the zones are still hidden
			// during the initial wait.
			if (CFInput.GetButtonDown("Play") && CFInput.ctrl.GetZone("PLAY").Enabled() == true)
			{
				// The scene is loaded in the fade's completion callback, so the switch happens
				// only once the screen is black.
				CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => { Application.LoadLevel("PlanetSelection3D"); });
				pressedButton = true;
			}
			
			if (CFInput.GetButtonDown("Achievements") && CFInput.ctrl.GetZone("ACHIEVEMENTS").Enabled() == true)
			{
				CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => { Application.LoadLevel("Achievements"); });
				pressedButton = true;
			}
			
			if (CFInput.GetButtonDown("Highscores") && CFInput.ctrl.GetZone("HIGHSCORES").Enabled() == true)
			{
				CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => { Application.LoadLevel("Highscores"); });
				pressedButton = true;
			}
			
			if (CFInput.GetButtonDown("Settings") && CFInput.ctrl.GetZone("SETTINGS").Enabled() == true)
			{
				CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => { Application.LoadLevel("Settings"); });
				pressedButton = true;
			}
			
			if (CFInput.GetButtonDown("Credits") && CFInput.ctrl.GetZone("CREDITS").Enabled() == true)
			{
				CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => { Application.LoadLevel("Credits"); });
				pressedButton = true;
			}			                         
		}
	}
	
	void RollButtonsLeft()
	{
	}
	
	void RollButtonsRight()
	{
	}
	
	void HideButtons()
	{
		foreach (TouchZone zone in CFInput.ctrl.touchZones)
		{
			zone.Disable();
			zone.Hide();
		}
	}
	
	void ShowButtons()
	{
		foreach (TouchZone zone in CFInput.ctrl.touchZones)
		{
			zone.Enable();
			zone.Show();
		}
	}
}
