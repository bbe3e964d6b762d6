/*
 * Turns star coins or a finished rewarded ad into stamina and logs each exchange as GameAnalytics
 * resource events. The panel hides itself on Awake, so other code must activate it, and the close
 * button hides it again.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.Advertisements;
using GameAnalyticsSDK;

public class StaminaScreen : MonoBehaviour {

	// Use this for initialization

	void Awake()
	{
		gameObject.SetActive (false);
	}

	void Start () {
	
	}

	public void OnGetWithStarCoinsButtonClick(int stars)
	{
		// Only 10 stars (6 stamina) and 2 stars (1 stamina) are offers; any other count maps to 0
		// and is refused below.
		int staminaValue = stars == 10 ? 6 : (stars == 2 ? 1 : 0);

		if (StoreGoods.StarCoins.GetBalance () < stars || staminaValue == 0) {
			
			return;
		}
		StoreGoods.StarCoins.Take (stars);
		Stamina.AddStamina (staminaValue);

		// The slot label follows the price: 10 stars logs StoreslotC, 2 logs StoreslotB.
		GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "CurrencyStarcoin", stars, "stamina", (stars == 10 ? "StoreslotC" : "StoreslotB"));
		GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "CurrencyStamina", staminaValue, "converted", (stars == 10 ? "StoreslotC" : "StoreslotB"));

	}

	public void OnShowAddButtonClick()
	{
		if (Advertisement.IsReady ()) {
			ShowOptions options = new ShowOptions ();
			options.resultCallback = AdResultCallBack;
			Advertisement.Show (null, options);

		}
	
	}

	public void OnCloseButtonClick()
	{
		gameObject.SetActive (false);
	}
	void AdResultCallBack(ShowResult result)
	{
		// Skipped or failed ads grant nothing.
		if (result == ShowResult.Finished) {

			Stamina.AddStamina (1);
			GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "CurrencyStamina", 1, "rewarded", "StoreslotA");

		}

	}
}
