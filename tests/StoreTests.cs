// J10-J12 and issue 3: the Store scene (additive, built here as the engine would load it), its screens and the
// store stand-in's balances, always after the main menu has handed the store its assets as the game does.
using System;
using System.Collections.Generic;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
	readonly List<string> log = new List<string>();

	StoreScreen OpenStore(int tab)
	{
		// xUnit makes a new instance of this class for each test, so the log list starts empty
		// every time.
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		Scenes.RegisterAudio();
		Host.RegisterScene("MainMenu", () => Scenes.BuildMainMenu());
		Host.RegisterScene("Store", BuildStore);
		Host.LoadScene("MainMenu");
		Host.Frame();
		StoreScreen.ShowStoreScreen(tab);
		// Two frames let the requested Store scene load and its components start before
		// FindObjectOfType looks for the StoreScreen.
		Host.Frames(2);
		return UnityEngine.Object.FindObjectOfType<StoreScreen>();
	}

	static void BuildStore()
	{
		StoreScreen store = Scenes.Go("StoreScreen").AddComponent<StoreScreen>();
		Transform canvas = Scenes.Ui("StoreCanvas", null).transform;
		LayoutElement[] tabs = new LayoutElement[4];
		for (int i = 0; i < tabs.Length; i++) {
			// The copy gives each lambda its own index. Capturing the shared for-loop variable i
			// would hand the value 4 to every tab button.
			int tab = i;
			tabs[i] = Scenes.Btn("Tab" + i, canvas, () => store.OnTabButtonClicked(tab)).gameObject.AddComponent<LayoutElement>();
		}
		StaminaScreen stamina = Scenes.Ui("StaminaScreen", canvas).AddComponent<StaminaScreen>();
		Scenes.Btn("Stamina10", stamina.transform, () => stamina.OnGetWithStarCoinsButtonClick(10));
		Scenes.Btn("Stamina2", stamina.transform, () => stamina.OnGetWithStarCoinsButtonClick(2));
		Scenes.Btn("AdButton", stamina.transform, stamina.OnShowAddButtonClick);
		ConvertCoinsPopup convert = Scenes.Ui("ConvertScreen", canvas).AddComponent<ConvertCoinsPopup>();
		foreach (int n in new[] { 1, 5, 10 })
			Scenes.Btn("Convert" + n, convert.transform, () => convert.OnConvertButtonClicked(n));
		GameObject starGo = Scenes.Ui("StarCoinsScreen", canvas);
		GetStarCoinsPopup starCoins = Scenes.Add<GetStarCoinsPopup>(starGo, "price1Text", Label(starGo), "price2Text", Label(starGo), "price3Text", Label(starGo));
		foreach (int n in new[] { 20, 50, 150 })
			Scenes.Btn("Buy" + n, starGo.transform, () => starCoins.OnGetStarCoinsButtonClicked(n));
		GameObject premiumGo = Scenes.Ui("PremiumScreen", canvas);
		Toggle toggle = Scenes.Ui("PremiumToggle", premiumGo.transform, typeof(Toggle)).GetComponent<Toggle>();
		BuyPremiumScreen premium = Scenes.Add<BuyPremiumScreen>(premiumGo, "premiumPriceText", Label(premiumGo), "premiumModeToggle", toggle,
			"buyPremiumButton", Scenes.Btn("BuyPremium", premiumGo.transform, null), "premiumCheckmark", Scenes.Ui("Checkmark", premiumGo.transform));
		// PremiumToggle carries a Toggle rather than a Button, so the first Button found under the
		// premium screen is BuyPremium, which was created with no listener.
		premiumGo.GetComponentInChildren<Button>().onClick.AddListener(premium.OnBuyPremiumButtonClicked);
		toggle.onValueChanged.AddListener(premium.OnPremiumModeToggled);
		Scenes.Btn("CloseStoreButton", canvas, store.OnCloseButtonClicked);
		Scenes.Add<SolarCoinsBar>(Scenes.Ui("SolarCoinsBar", canvas), "coinsText", Label(canvas.gameObject, "SolarCoinsBarText"));
		Scenes.Btn("SolarPlusButton", canvas, GameObject.Find("SolarCoinsBar").GetComponent<SolarCoinsBar>().OnPlusButtonClicked);
		Scenes.Add<StarCoinsBar>(Scenes.Ui("StarCoinsBar", canvas), "starCoinsText", Label(canvas.gameObject, "StarCoinsBarText"));
		Scenes.Go("Analytics").AddComponent<GameAnalyticsSoomla>();
		// The order of storeScreens matches the tab indexes: 0 stamina, 1 convert, 2 star coins, 3
		// premium. OpenStore(tab) and the Tab buttons rely on this order.
		Scenes.Set(store, "storeCanvas", canvas.gameObject, "tabButtonLayouts", tabs,
			"storeScreens", new[] { stamina.gameObject, convert.gameObject, starGo, premiumGo }, "staminaText", Label(canvas.gameObject, "StaminaText"),
			"coinsText", Label(canvas.gameObject, "CoinsText"), "starsText", Label(canvas.gameObject, "StarsText"),
			"infinitySymbolObject", Scenes.Ui("Infinity", canvas), "purchaseSound", new AudioClip());
	}

	static Text Label(GameObject parent, string name = "Price")
	{
		// Price labels share the default name "Price". GameObject.Find skips inactive screens, so
		// TextOf("Price") reads the label on the tab being shown.
		return Scenes.Ui(name, parent.transform, typeof(Text)).GetComponent<Text>();
	}

	static string TextOf(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	// Issue 3
	[Fact]
	public void UnlockingLevelTwoTakesItsPriceFromTheSolarCoinsAndFailsWithoutThem()
	{
		Fresh.Game();
		Level level = World.Instance.Planets[0].Levels[1];
		StoreGoods.SolarCoins.Give(29);
		// The unlock costs 30: with 29 coins it fails and leaves the balance alone, and with 35 it
		// succeeds and leaves 5.
		Assert.False(level.Unlock());
		Assert.True(level.IsLocked);
		Assert.Equal(29, StoreGoods.SolarCoins.GetBalance());

		StoreGoods.SolarCoins.Give(6);
		Assert.True(level.Unlock());
		Assert.False(level.IsLocked);
		Assert.Equal(5, StoreGoods.SolarCoins.GetBalance());
		Assert.True(World.Instance.Planets[0].Levels[2].CanUnlock);
	}

	[Theory]
	[InlineData(5, 5, 0, 80)]
	[InlineData(4, 5, 4, 0)]
	[InlineData(10, 10, 0, 200)]
	[InlineData(1, 1, 0, 15)]
	public void ConvertingStarCoinsGivesSolarCoinsOnlyWhenHeld(int held, int converted, int starLeft, int solar)
	{
		// Rows show the tier rates: 1 star coin gives 15, 5 give 80 (16 each) and 10 give 200 (20
		// each). Holding 4 and asking for 5 converts nothing.
		Fresh.Game();
		OpenStore(1);
		StoreGoods.StarCoins.Give(held);
		Scenes.Tap("Convert" + converted);
		Assert.Equal(starLeft, StoreGoods.StarCoins.GetBalance());
		Assert.Equal(solar, StoreGoods.SolarCoins.GetBalance());
	}

	[Fact]
	public void TheTwentyCoinPackIsUnpaidUntilTheMarketPaysThenGivesAndIsReported()
	{
		Fresh.Game();
		OpenStore(2);
		Assert.Equal("0.50", TextOf("Price"));
		Scenes.Tap("Buy20");
		Assert.Equal(0, StoreGoods.StarCoins.GetBalance());
		Assert.DoesNotContain(log, line => line.Contains("IAP event"));

		// Before this flag is set, the tap above gave no coins and logged no IAP event.
		SoomlaStore.MarketAnswersPaid = true;
		Scenes.Tap("Buy20");
		Assert.Equal(20, StoreGoods.StarCoins.GetBalance());
		Assert.Contains("Seeds IAP event: key=starcoins_20 price=50", log);
		Assert.Contains(log, line => line.StartsWith("GameAnalytics business event (Google Play): currency=USD amount=50 itemType=starcoins itemId=starcoins_20 "));
	}

	[Fact]
	public void ASeedsLinkBuysTheHundredFiftyPackReportedAsTheSeedsPurchase()
	{
		Fresh.Game();
		OpenStore(0);
		SoomlaStore.MarketAnswersPaid = true;
		((Action<string>)typeof(SeedsDeepLinks).GetField("OnLinkArrived", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SeedsDeepLinks.Instance))("link");
		// The private OnLinkArrived handler of the deep-link singleton is invoked by reflection,
		// as an arriving link would call it.
		Assert.Equal(150, StoreGoods.StarCoins.GetBalance());
		Assert.Contains(log, line => line.StartsWith("Seeds Seeds-IAP event: key=starcoins_150"));
	}

	// J10
	[Fact]
	public void TheStoreSceneLoadsOnceAndItsTabsShowTheirScreens()
	{
		Fresh.Game();
		OpenStore(0);
		Assert.NotNull(GameObject.Find("StaminaScreen"));
		Scenes.Tap("CloseStoreButton");
		Assert.Null(GameObject.Find("StoreCanvas"));

		StoreScreen.ShowStoreScreen(1);
		Host.Frames(2);
		// Store appears once in the scene log even though it was opened twice, so closing and
		// reopening it does not load the scene again.
		Assert.Equal(new[] { "MainMenu", "Store" }, Host.SceneLog);
		Assert.NotNull(GameObject.Find("ConvertScreen"));
		Assert.Null(GameObject.Find("StaminaScreen"));

		Scenes.Tap("Tab3");
		Assert.NotNull(GameObject.Find("PremiumScreen"));
		Assert.Null(GameObject.Find("ConvertScreen"));
		// The selected tab is widened to 180, while the others stay at 150.
		Assert.Equal(180f, GameObject.Find("Tab3").GetComponent<LayoutElement>().preferredWidth);
		Assert.Equal(150f, GameObject.Find("Tab1").GetComponent<LayoutElement>().preferredWidth);
	}

	[Fact]
	public void TheBalanceTextsFollowTheBalances()
	{
		Fresh.Game();
		StoreGoods.SolarCoins.Give(3);
		OpenStore(0);
		Assert.Equal("6", TextOf("StaminaText"));
		Assert.Equal("3", TextOf("CoinsText"));
		Assert.Equal("3", TextOf("SolarCoinsBarText"));
		// The plus button adds 10 solar coins, taking 3 to 13, and UseStamina takes stamina from 6
		// to 5.
		Scenes.Tap("SolarPlusButton");
		StoreGoods.StarCoins.Give(7);
		Stamina.UseStamina();
		// No frame runs between the balance changes and these checks, so the texts follow the
		// changes without waiting for an Update.
		Assert.Equal("13", TextOf("CoinsText"));
		Assert.Equal("13", TextOf("SolarCoinsBarText"));
		Assert.Equal("7", TextOf("StarsText"));
		Assert.Equal("7", TextOf("StarCoinsBarText"));
		Assert.Equal("5", TextOf("StaminaText"));

		Stamina.IsPremiumMode = true;
		Assert.Null(GameObject.Find("StaminaText"));
		Assert.NotNull(GameObject.Find("Infinity"));
	}

	// J11
	[Fact]
	public void PremiumIsUnpaidUntilTheMarketPaysThenItsToggleSwitchesPremiumMode()
	{
		Fresh.Game();
		OpenStore(3);
		// The premium toggle stays hidden until premium has been paid for.
		Assert.Null(GameObject.Find("PremiumToggle"));
		Scenes.Tap("BuyPremium");
		Assert.Null(GameObject.Find("PremiumToggle"));
		Assert.False(Stamina.IsPremiumMode);

		SoomlaStore.MarketAnswersPaid = true;
		Scenes.Tap("BuyPremium");
		Assert.True(Stamina.IsPremiumMode);
		Assert.False(GameObject.Find("BuyPremium").GetComponent<Button>().interactable);
		Assert.Contains(log, line => line.StartsWith("Seeds IAP event: key=premium_version"));

		Scenes.Tap("PremiumToggle");
		// Switching premium off refills stamina to MaxStamina.
		Assert.False(Stamina.IsPremiumMode);
		Assert.Equal(Stamina.MaxStamina, Stamina.Value);

		// After reloading the menu and the store, the toggle shows off and the buy button stays
		// disabled, so both states are kept across the reload.
		Application.LoadLevel("MainMenu");
		Host.Frames(2);
		StoreScreen.ShowStoreScreen(3);
		Host.Frames(2);
		Assert.False(GameObject.Find("PremiumToggle").GetComponent<Toggle>().isOn);
		Assert.False(GameObject.Find("BuyPremium").GetComponent<Button>().interactable);
	}

	// J12
	[Theory]
	[InlineData(10, 10, 6, 0)]
	[InlineData(2, 2, 1, 0)]
	[InlineData(9, 10, 0, 9)]
	public void StarCoinsBuyStaminaByTheirTier(int held, int spent, int gained, int starLeft)
	{
		Fresh.Game();
		OpenStore(0);
		StoreGoods.StarCoins.Give(held);
		// 10 star coins buy 6 stamina and 2 buy 1. Holding 9 is not enough for the 10 tier, so
		// nothing is spent or gained.
		int before = Stamina.Value;
		Scenes.Tap("Stamina" + spent);
		Assert.Equal(before + gained, Stamina.Value);
		Assert.Equal(starLeft, StoreGoods.StarCoins.GetBalance());
	}

	[Theory]
	[InlineData(false, ShowResult.Finished, 0)]
	[InlineData(true, ShowResult.Skipped, 0)]
	[InlineData(true, ShowResult.Finished, 1)]
	public void OnlyAFinishedAdGivesOneStamina(bool ready, ShowResult result, int gained)
	{
		Fresh.Game();
		OpenStore(0);
		int before = Stamina.Value;
		// Only a ready ad that finishes gives a point: with no ad ready, or with an ad that was
		// skipped, stamina is unchanged.
		if (ready)
			Advertisement.TestAdReady(result);
		Scenes.Tap("AdButton");
		Assert.Equal(before + gained, Stamina.Value);
	}
}
