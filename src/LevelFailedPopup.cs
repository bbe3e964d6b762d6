/*
 * Shown when the player dies, this popup lets them continue the level. Awake centres and hides it,
 * and showing it hides the joystick. Continuing is free in premium mode and on Level0; otherwise
 * it costs 2 stamina, or opens the out-of-stamina popup when the player has less.
 */
using UnityEngine;

public class LevelFailedPopup : MonoBehaviour 
{
	[SerializeField]
	private GameObject outOfStaminaPopup = null;
	[SerializeField]
	private Joystick joystick = null;

	private void Awake() 
	{
		GetComponent<RectTransform>().localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

    void OnEnable()
    {
        joystick.HideJoystick();
    }

	public void OnContinueButtonClicked() 
	{
		if (Stamina.IsPremiumMode || Application.loadedLevelName == "Level0") 
		{
			PlayerControl.instance.ContinueFromDeath();
			return;
		}

		if (Stamina.Value >= 2) 
		{
			Stamina.UseStamina(2);
			// The event label is the planet number followed by the level as two digits, e.g.
			// planet 2, level 7 gives "207".
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "CurrencyStamina", 2, "continue", string.Format("{0}{1:D2}", LevelSelection.CurrentPlanet, LevelSelection.CurrentLevel));
			PlayerControl.instance.ContinueFromDeath();
		}
		else 
		{
			outOfStaminaPopup.SetActive(true);
			return;
		}
	}
}
