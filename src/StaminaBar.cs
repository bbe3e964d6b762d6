/*
 * Keeps a stamina HUD in step with the stamina currency. It drives the bar value, a number or an
 * infinity symbol in premium mode, a countdown to the next stamina gain, and a no-network icon.
 * UpdateUI rebuilds all of this from the stored value or from a value passed in. It runs on
 * enable, on network-time updates and on stamina balance changes. Between those calls, Update only
 * ticks the countdown text once per whole second, and calls UpdateUI again when the count reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaBar : MonoBehaviour {
	[SerializeField]
	GameObject regenTimer;
	[SerializeField]
	Text staminaText;
	Text timerText;
	[SerializeField]
	GameObject infinitySymbolObject;
	HealthBar staminaBar;

	/// <summary>
	/// Seconds left until the next stamina gain; lastTimer holds the value whose whole-second part
	/// was last drawn.
	/// </summary>
	float timer, lastTimer;

	[SerializeField]
	Animator noNetworkIconAnimator;

	void Awake() {
		staminaBar = GetComponent<HealthBar>();

		timerText = regenTimer.GetComponent<Text>();
		
		// Both subscriptions live from Awake to OnDestroy, so the handlers keep running while this
		// object is disabled.
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += OnStaminaChanged;
		Singleton<NetworkTime>.Instance.OnNetworkTimeUpdated += OnNetworkTimeUpdated;
	}

	void OnNetworkTimeUpdated() {
		UpdateUI();
	}

	void OnEnable() {
		UpdateUI();
	}

	void OnDestroy() {
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged -= OnStaminaChanged;
		// Unsubscribes only if a NetworkTime instance still exists at teardown.
		if (Singleton<NetworkTime>.Instance)
			Singleton<NetworkTime>.Instance.OnNetworkTimeUpdated -= OnNetworkTimeUpdated;
	}

	void OnStaminaChanged(Soomla.Store.VirtualCurrency currency, int curValue, int addAmount) {
		if (currency != StoreGoods.Stamina)
			return;

		UpdateUI(curValue);
	}

	/// <summary>
	/// The default of -1 means read Stamina.Value; any value of 0 or more, such as the new balance
	/// from the currency event, is shown as given.
	/// </summary>
	void UpdateUI(int staminaValue = -1) {
		// Health UI
		if (staminaBar) {
			staminaBar.Value = staminaValue > -1 ? staminaValue : Stamina.Value;
		}
		if (staminaText) {
			if (Stamina.IsPremiumMode) {
				infinitySymbolObject.SetActive(true);
				staminaText.gameObject.SetActive(false);
			} else {
				infinitySymbolObject.SetActive(false);
				staminaText.gameObject.SetActive(true);
			}
			staminaText.text = staminaValue > -1 ? staminaValue.ToString() : Stamina.Value.ToString();
		}
		// Timer
		System.TimeSpan elapsedTS = Stamina.GetRegenerationTime();
		// Time left is GenerationDelay minus the time regenerating so far, e.g. a 5-minute delay
		// with 3:20 elapsed leaves 1:40, formatted as "1:40".
		System.TimeSpan timeRemainingToStaminaIncrease = Stamina.GenerationDelay - elapsedTS;

		timerText.text = string.Format("{0:0}:{1:00}", timeRemainingToStaminaIncrease.Minutes, timeRemainingToStaminaIncrease.Seconds);
		// A Now year of 1, the year of an unset DateTime, hides the countdown and shows the
		// no-network icon unless premium mode is on; the countdown also hides at MaxStamina.
		regenTimer.SetActive(Stamina.Value < Stamina.MaxStamina && Singleton<NetworkTime>.Instance.Now.Year != 1);
		noNetworkIconAnimator.gameObject.SetActive(!Stamina.IsPremiumMode && Singleton<NetworkTime>.Instance.Now.Year == 1);
		// Both are reset together so Update counts down from the fresh value without redrawing at
		// once.
		lastTimer = timer = (float)timeRemainingToStaminaIncrease.TotalSeconds;
	}

	void Update()
	{
		if (!regenTimer.activeInHierarchy)
			return;
		timer -= Time.unscaledDeltaTime;
		// At zero the whole UI is recomputed from the stored regeneration time rather than from
		// the local count.
		if (timer <= 0) {
			UpdateUI();
			return;
		}
		// Redraws only when the whole-second part changes, e.g. 99.9 to 98.99 redraws but 99.9 to
		// 99.1 does not.
		if ((int)timer != (int)lastTimer)
		{
			System.TimeSpan remainingTS = new System.TimeSpan(0, 0, (int)timer);
			timerText.text = string.Format("{0:0}:{1:00}", remainingTS.Minutes, remainingTS.Seconds);
			lastTimer = timer;
		}
	}

	public void OnPlusStaminaButtonClick() {
		StoreScreen.ShowStoreScreen();
	}
}
