/*
 * Runs the store screen through one static instance. It switches between four tab screens and
 * keeps the currency labels in step with the store's balance-changed event. ShowStoreScreen sets
 * the tab first, then either loads the Store scene additively or reactivates the existing canvas;
 * a newly loaded instance reads the chosen index in Start. The billing service runs while the
 * object is enabled, and an arriving Seeds deep link buys the 150 StarCoins pack.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreScreen : MonoBehaviour {

	private const int STORE_TABS_AMOUNT = 4;

	[SerializeField]
	GameObject storeCanvas;
	[SerializeField]
	LayoutElement[] tabButtonLayouts;
	[SerializeField]
	GameObject[] storeScreens;
	[SerializeField]
	Text staminaText, coinsText, starsText;
	[SerializeField]
	GameObject infinitySymbolObject;

	[SerializeField]
	AudioClip purchaseSound;

	/// <summary>
	/// Static so the chosen tab is kept before the store scene is loaded and after it is destroyed.
	/// </summary>
	private static int _currentScreenIndex = 0;
	public static int CurrentScreenIndex {
		get { 
			return _currentScreenIndex;
		}
		set {
			// Out-of-range indices are clamped, e.g. 7 becomes 3 and -1 becomes 0; setting the
			// current index again does nothing.
			value = Mathf.Clamp(value, 0, STORE_TABS_AMOUNT-1);
			if (value == _currentScreenIndex)
				return;

			// With no instance only the index is stored, and Start applies it later.
			if (instance != null) {
				instance.ActivateScreen(_currentScreenIndex, false);
				instance.ActivateScreen(value, true);
			}

			_currentScreenIndex = value;
		}
	}

	private static StoreScreen instance;

	public static void ShowStoreScreen(int tabIndex = 0) {
		CurrentScreenIndex = tabIndex;
		if (instance == null) {
			Application.LoadLevelAdditive("Store");
		} else {
			instance.storeCanvas.SetActive(true);
		}
	}
	void Awake() {
		instance = this;
	}

	void Start() {
		// deactivate screens and activate only current.
		for (int i=0; i<storeScreens.Length; i++) {
			// ActivateScreen touches only the index it is given, so every screen is hidden first
			// and then the stored tab is shown.
			storeScreens[i].SetActive(false);
		}
		ActivateScreen(CurrentScreenIndex);

		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += OnCurrencyChanged;

		coinsText.text = StoreGoods.SolarCoins.GetBalance().ToString();
		starsText.text = StoreGoods.StarCoins.GetBalance().ToString();
		if (Stamina.IsPremiumMode) {
			staminaText.gameObject.SetActive(false);
			infinitySymbolObject.SetActive(true);
		} else {
			staminaText.gameObject.SetActive(true);
			infinitySymbolObject.SetActive(false);
			staminaText.text = Stamina.Value.ToString();
		}

		SeedsDeepLinks.Instance.OnLinkArrived += OnSeedsLinkArrived;
		Seeds.Instance.OnInAppMessageClosedIncomplete += OnSeedsInAppMessageClosed;
		if (!Seeds.Instance.IsInAppMessageLoaded)
			Seeds.Instance.RequestInAppMessage();
	}

	void OnSeedsInAppMessageClosed()
	{
		if (!Seeds.Instance.IsInAppMessageLoaded)
			Seeds.Instance.RequestInAppMessage();
	}

	void OnSeedsLinkArrived(string link)
	{
		// Any arriving link buys this pack, whatever the link text, and then a new in-app message
		// is requested if none is loaded.
		StoreGoods.HUNDREDFIFTY_STARCOINS_PACK.Buy("150StarCoins pack purchased");
		OnSeedsInAppMessageClosed();
	}

	void OnDestroy() {
		SeedsDeepLinks.Instance.OnLinkArrived -= OnSeedsLinkArrived;
		Seeds.Instance.OnInAppMessageClosedIncomplete -= OnSeedsInAppMessageClosed;
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyChanged;
		// Clearing instance makes the next ShowStoreScreen load the scene again.
		instance = null;
	}
	
	public void OnTabButtonClicked(int index) {
		CurrentScreenIndex = index;
	}

	void ActivateScreen(int index, bool activate = true) {
		// The active tab button is laid out at 180 by 180, inactive ones at 150 by 150.
		tabButtonLayouts[index].preferredWidth = activate ? 180 : 150;
		tabButtonLayouts[index].preferredHeight = activate ? 180 : 150;
		storeScreens[index].SetActive(activate);
	}

	void OnCurrencyChanged(Soomla.Store.VirtualCurrency currency, int curValue, int addAmount) {
		if (currency == StoreGoods.Stamina) {
			if (Stamina.IsPremiumMode) {
				staminaText.gameObject.SetActive(false);
				infinitySymbolObject.SetActive(true);
			} else {
				staminaText.gameObject.SetActive(true);
				infinitySymbolObject.SetActive(false);
				staminaText.text = curValue.ToString();
			}
		} else if (currency == StoreGoods.SolarCoins) {
			coinsText.text = curValue.ToString();
		} else if (currency == StoreGoods.StarCoins) {
			starsText.text = curValue.ToString();
		}
		// The sound plays on every balance change of any currency, including currencies not shown
		// on this screen.
		AudioManager.Instance.SoundSource.PlayOneShot(purchaseSound, 0.1f);
	}

	void OnEnable() {
		Soomla.Store.SoomlaStore.StartIabServiceInBg();
	}

	void OnDisable() {
		Soomla.Store.SoomlaStore.StopIabServiceInBg();
	}

	public void OnCloseButtonClicked() {
		instance.storeCanvas.SetActive(false);
	}
}
