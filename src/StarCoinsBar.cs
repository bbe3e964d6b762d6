/*
 * Shows the StarCoins balance. It reads the balance once in Awake, then updates from the store's
 * balance-changed event and ignores every other currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarCoinsBar : MonoBehaviour {
	[SerializeField]
	Text starCoinsText;

	void Awake() {
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += OnStarCoinsChanged;

		starCoinsText.text = StoreGoods.StarCoins.GetBalance().ToString();
	}
	
	void OnDestroy() {
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged -= OnStarCoinsChanged;
	}

	void OnStarCoinsChanged(Soomla.Store.VirtualCurrency currency, int balance, int added) {
		if (currency != StoreGoods.StarCoins)
			return;

		starCoinsText.text = balance.ToString();
	}
}
