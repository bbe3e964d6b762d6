/*
 * In-game pause overlay. Toggling it swaps the on-screen controls for the pause screen and sets
 * Time.timeScale to 0 or 1. Restart and leave both reset timeScale to 1 before loading a scene,
 * because a paused game has it at 0. Restarting costs 1 stamina, except on Level0 or in premium
 * mode.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour 
{
	[SerializeField]
	private GameObject rightSideControl = null;
	[SerializeField]
	private GameObject leftSideControl = null;
	[SerializeField]
	private GameObject backgroundTint = null;
	[SerializeField]
	private GameObject pauseButton = null;
	[SerializeField]
	private GameObject staminaCostIcon = null;
	[SerializeField]
	private GameObject outOfStaminaPopup = null;
	[SerializeField]
	private Joystick joystick = null;

	private RectTransform pauseScreenRect;
	private bool isPaused;

	private void Awake() 
	{
		// The screen starts hidden, and isPaused starts false to match.
		gameObject.SetActive(false);
		pauseScreenRect = gameObject.GetComponent<RectTransform>();
		pauseScreenRect.localPosition = Vector2.zero;

		if (Application.loadedLevelName == "Level0")
			staminaCostIcon.SetActive(false);
	}

	public void TogglePauseScreen(bool isPlayerAlive = true)
	{
		// Tested before flipping the flag, so the joystick is hidden only on unpause.
		if (isPaused)
			joystick.HideJoystick();

		isPaused = !isPaused;
		// The pause button stays visible when unpausing or while the player is alive, so pausing
		// on death hides it.
		pauseButton.SetActive(!isPaused || isPlayerAlive);
		gameObject.SetActive(isPaused);
		backgroundTint.SetActive(isPaused);
		rightSideControl.SetActive(!isPaused);
		leftSideControl.SetActive(!isPaused);
		Time.timeScale = (isPaused ? 0 : 1);
	}

	public void RestartLevel()
	{
		bool isTutorial = Application.loadedLevelName == "Level0";
		// Stamina.Value may refill or regenerate stamina as a side effect before this test.
		if (Stamina.Value == 0 && !isTutorial)
		{
			outOfStaminaPopup.SetActive(true);
			return;
		}
		else
		{
			if (!isTutorial && !Stamina.IsPremiumMode)
			{
				Stamina.UseStamina();
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "CurrencyStamina", 1, "replay", string.Format("{0}{1:D2}", LevelSelection.CurrentPlanet, LevelSelection.CurrentLevel));
			}

			Time.timeScale = 1;
			// Reloads the current scene by index, which restarts the level.
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	public void LoadPlanetSelection()
	{
		Time.timeScale = 1;
		Application.LoadLevel("PlanetSelection3D");
	}
}
