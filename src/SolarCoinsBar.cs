/*
 * Keeps a text label in step with the solar coin balance. It shows the balance on Awake, then
 * updates from store balance events until the object is destroyed. The plus button grants 10
 * coins.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class SolarCoinsBar : MonoBehaviour 
{
	[SerializeField]
	private Text coinsText = null;

	private void Awake() 
	{
		StoreEvents.OnCurrencyBalanceChanged += OnSolarCoinsChanged;
		coinsText.text = StoreGoods.SolarCoins.GetBalance().ToString();
	}

	private void OnDestroy()
	{
		StoreEvents.OnCurrencyBalanceChanged -= OnSolarCoinsChanged;
	}

	private void OnSolarCoinsChanged(VirtualCurrency currency, int balance, int added)
	{
		// Balance events fire for every currency, so other currencies are ignored.
		if (currency != StoreGoods.SolarCoins)
			return;

		coinsText.text = balance.ToString();
	}

	public void OnPlusButtonClicked() 
	{
        StoreGoods.SolarCoins.Give(10);
	}
}
