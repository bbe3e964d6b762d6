/*
 * Converts StarCoins into SolarCoins at fixed rates when a button passes an amount, then reports
 * both sides of the exchange to analytics; the popup hides itself on Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Soomla.Store;

public class ConvertCoinsPopup : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		gameObject.SetActive(false);
	}

	public void OnConvertButtonClicked(int starCoins)
	{
		int solarCoins = 0;
		
		if(starCoins == 10)	solarCoins = 200;
		else if(starCoins == 5)	solarCoins = 80;
		else if(starCoins == 1)	solarCoins = 15;

		// Unlisted amounts such as 3 map to 0 and abort, as does a short balance, so nothing is
		// taken.
		if(solarCoins == 0 || (StoreGoods.StarCoins.GetBalance() < starCoins))	return;

		StoreGoods.StarCoins.Take(starCoins);
		StoreGoods.SolarCoins.Give(solarCoins);
		
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "CurrencyStarcoin", starCoins, "coins", solarCoins.ToString());
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "CurrencySolarcoin", solarCoins, "converted", starCoins.ToString());
	}
}
