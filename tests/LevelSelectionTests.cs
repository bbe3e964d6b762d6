// Level selection (J6), unlocking levels and planets (J7) and their analytics (J30), through the
// planet selection scene as the engine loads it, with the taps the UI would send.
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectionTests
{
	const string Planets = "PlanetSelectionScreen/", Levels = "LevelSelectionScreen/";
	/// <summary>
	/// Collects every message Unity logs once a test subscribes; the analytics assertions search it
	/// for exact lines. xUnit builds a new instance for each test, so each test starts with an
	/// empty list.
	/// </summary>
	readonly List<string> log = new List<string>();

	// Opens the scene on the profile the test saved (no time server: the fetch fails at once).
	void Load()
	{
		// Subscribes before the scene loads so that messages logged while the scene starts are
		// captured too; the stack and type arguments are ignored.
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		Scenes.RegisterAudio();
		// Both builders are registered before the first load so that the LoadingScreen load
		// requested later by Play or the tutorial can succeed.
		Host.RegisterScene("PlanetSelection3D", () => Scenes.BuildPlanetSelection());
		Host.RegisterScene("LoadingScreen", () => Scenes.BuildLoadingScreen());
		Host.LoadScene("PlanetSelection3D");
		// Advances one frame so the scene has run before the first tap.
		Host.Frame();
	}

	// A saved profile: levels 1 to n of planet 1 unlocked for their price and passed, then a restart.
	static void CompleteLevels(int n)
	{
		// Planets[0] is the planet the UI calls PlanetButton1, and Levels[i] is LevelButton(i+1).
		List<Level> levels = World.Instance.Planets[0].Levels;
		for (int i = 0; i < n; i++) {
			// Gives exactly the level's price just before Unlock, so the unlock can be paid for;
			// the coins a test gives afterwards set the balance it asserts.
			StoreGoods.SolarCoins.Give(levels[i].UnlockPrice);
			levels[i].Unlock();
			// A score of 100 at 100 seconds with no collectibles is enough to count the level as
			// passed; three such levels make level 4 and planet 2 unlockable, as the tests below
			// rely on.
			levels[i].SetScore(100, 100, Collectible.CollectiblesCollected.None);
		}
		// The restart makes the scene read the saved profile instead of objects already in memory.
		World.Instance.ResetWorld();
	}

	static GameObject Get(string path)
	{
		// Transform.Find also finds inactive children, so paths under Canvas resolve even when the
		// screen holding them is hidden; a wrong path throws instead of returning null.
		return GameObject.Find("Canvas").transform.Find(path).gameObject;
	}

	static bool Shown(string path)
	{
		// activeInHierarchy is false when any parent is inactive, so a button on the hidden level
		// screen reads as not shown.
		return Get(path).activeInHierarchy;
	}

	static string Text(string path)
	{
		return Get(path).GetComponent<Text>().text;
	}

	static bool Interactable(string path)
	{
		return Get(path).GetComponent<Button>().interactable;
	}

	static int Coins { get { return StoreGoods.SolarCoins.GetBalance(); } }

	[Fact]
	public void GridShowsSavedLocksAndStarsBackLeadsOutDetailsShowTheScoreAndPlayUsesStamina()
	{
		Fresh.Game();
		// Level 1 gets score 500 in 90 seconds with every collectible, then the world is restarted
		// so the grid reads it from the save.
		World.Instance.Planets[0].Levels[0].SetScore(500, 90, Collectible.CollectiblesCollected.All);
		World.Instance.ResetWorld();
		Load();
		Scenes.Tap("PlanetButton1");
		Assert.False(Shown(Levels + "LevelButton1/Stars/Star1")); // 90 s misses the 80 s target
		Assert.True(Shown(Levels + "LevelButton1/Stars/Star2"));
		Assert.True(Shown(Levels + "LevelButton1/Stars/Star3"));
		// Level 2's lock is shown and tappable because level 1 is passed; level 3's lock is shown
		// but not tappable because level 2 is not.
		Assert.True(Shown(Levels + "LevelButton2/Lock") && Interactable(Levels + "LevelButton2/Lock"));
		Assert.True(Shown(Levels + "LevelButton3/Lock") && !Interactable(Levels + "LevelButton3/Lock"));

		Scenes.Tap("BackButton");
		Assert.True(Shown("PlanetSelectionScreen"));
		Assert.False(Shown("LevelSelectionScreen"));

		Scenes.Tap("PlanetButton1");
		Scenes.Tap("LevelButton1");
		Assert.Equal("Score: 500", Text("LevelDetailsPopup/Score"));
		// The 90 seconds saved above appear as minutes and seconds, 1:30.
		Assert.Equal("Time: 1:30", Text("LevelDetailsPopup/Time"));
		Scenes.Tap("PlayButton");
		// One frame lets the load requested by Play take place before the scene name is read.
		Host.Frame();
		// 5 is the stamina left after Play spent its point.
		Assert.Equal(5, Stamina.Value);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WithNoStaminaOnlyTheTutorialPlaysAndLevelsOpenTheOutOfStaminaPopup(bool tutorial)
	{
		Fresh.Game();
		StoreGoods.Stamina.ResetBalance(0);
		StoreGoods.StaminaTime.ResetBalance(1); // the last point went while a regeneration timer runs
		Load();
		Scenes.Tap("PlanetButton1");
		if (tutorial) {
			Scenes.Tap("TutorialButton");
		} else {
			Scenes.Tap("LevelButton1");
			Scenes.Tap("PlayButton");
		}
		Host.Frame();
		// With zero stamina the tutorial still loads the LoadingScreen, while a level keeps the
		// player in PlanetSelection3D.
		Assert.Equal(tutorial ? "LoadingScreen" : "PlanetSelection3D", Application.loadedLevelName);
		if (!tutorial) {
			Assert.True(Shown("OutOfStaminaPopup"));
			Assert.Equal("OUT OF STAMINA", Text("OutOfStaminaPopup/Header"));
		}
		// Neither path spends stamina, so the balance stays at 0.
		Assert.Equal(0, Stamina.Value);
	}

	[Fact]
	public void UnlockingALevelShowsThePriceTakesTheCoinsAndMakesTheNextOneUnlockable()
	{
		Fresh.Game();
		// 40 coins against the level's price of 30 leaves the 10 asserted below.
		StoreGoods.SolarCoins.Give(40);
		Load();
		Scenes.Tap("PlanetButton1");
		Scenes.Tap("LevelButton2/Lock");
		Assert.Equal("30 x", Text("UnlockPopup/Price"));
		// The second tap on the same name completes the purchase that the first tap's popup
		// priced.
		Scenes.Tap("LevelButton2/Lock");
		Assert.Equal(10, Coins);
		Assert.False(Shown(Levels + "LevelButton2/Lock"));
		Assert.True(Interactable(Levels + "LevelButton2"));
		// Level 3 becomes unlockable once level 2 is unlocked, without level 2 having been passed.
		Assert.True(Interactable(Levels + "LevelButton3/Lock"));
		Assert.False(World.Instance.Planets[0].Levels[1].IsLocked);
	}

	[Theory]
	[InlineData("LevelButton4/Lock")]
	[InlineData("PlanetButton2/Lock")]
	public void WithTooFewCoinsTheCoinsPopupOpensAndNothingUnlocks(string lockButton)
	{
		Fresh.Game();
		CompleteLevels(3); // level 4 and planet 2 are unlockable
		StoreGoods.SolarCoins.Give(59);
		Load();
		// A level lock sits on the level screen, which needs planet 1 opened first; a planet lock
		// is already on the planet screen.
		if (lockButton.StartsWith("Level"))
			Scenes.Tap("PlanetButton1");
		Scenes.Tap(lockButton);
		Scenes.Tap(lockButton);
		// The same popup object carries the out-of-coins message; only its header tells the two
		// cases apart.
		Assert.True(Shown("OutOfStaminaPopup"));
		Assert.Equal("OUT OF COINS", Text("OutOfStaminaPopup/Header"));
		Assert.Equal(59, Coins);
		// Both locks are checked in each case, so neither tap may unlock the other target either.
		Assert.True(World.Instance.Planets[1].IsLocked && World.Instance.Planets[0].Levels[3].IsLocked);
	}

	[Fact]
	public void APlanetIsNotForSaleBeforeThreeLevelsOfTheOneBeforeArePassed()
	{
		Fresh.Game();
		CompleteLevels(2);
		StoreGoods.SolarCoins.Give(500);
		Load();
		// With only two passed levels the new planet is not announced.
		Assert.False(Shown("NewPlanetAvailablePopup"));
		Assert.True(Shown(Planets + "PlanetButton2/Lock"));
		Scenes.Tap("PlanetButton2/Lock");
		Scenes.Tap("PlanetButton2/Lock");
		// The two taps leave the 500 coins untouched even though they would cover the planet's
		// price.
		Assert.Equal(500, Coins);
		Assert.True(World.Instance.Planets[1].IsLocked);
		Assert.False(Interactable(Planets + "PlanetButton2"));
	}

	[Fact]
	public void ThreePassedLevelsMakeTheNextPlanetUnlockableAnnouncedOnceAndSoldForItsPrice()
	{
		Fresh.Game();
		CompleteLevels(3);
		// Exactly the planet's price of 200, so the balance ends at 0.
		StoreGoods.SolarCoins.Give(200);
		Load();
		Assert.True(Shown("NewPlanetAvailablePopup/Desert"));
		Assert.False(Shown("NewPlanetAvailablePopup/Swamp"));
		Scenes.Tap("NewPlanetAvailablePopup/CloseButton");
		Scenes.Tap("PlanetButton1");
		// Going to a level screen and back must not bring the announcement back, which is what
		// makes it shown once.
		Scenes.Tap("BackButton"); // the planet screen again
		Assert.False(Shown("NewPlanetAvailablePopup"));

		Scenes.Tap("PlanetButton2/Lock");
		Assert.Equal("200 x", Text("UnlockPopup/Price"));
		Scenes.Tap("PlanetButton2/Lock");
		Assert.Equal(0, Coins);
		Assert.False(Shown(Planets + "PlanetButton2/Lock"));
		Assert.True(Interactable(Planets + "PlanetButton2"));
		// The planet unlock is logged as a coin sink with the planet number as its item id.
		Assert.Contains("GameAnalytics resource event: flowType=GAResourceFlowTypeSink currency=CurrencySolarcoin amount=200 itemType=unlock itemId=2", log);
	}

	[Fact]
	public void PremiumOpensTheFirstLockedLevelAfterAStarredOneForFree()
	{
		Fresh.Game();
		// No restart follows here; premium mode is set directly on Stamina.
		World.Instance.Planets[0].Levels[0].SetScore(100, 100, Collectible.CollectiblesCollected.None);
		Stamina.IsPremiumMode = true;
		Load();
		Scenes.Tap("PlanetButton1");
		Assert.True(Interactable(Levels + "LevelButton2"));
		Assert.True(Shown(Levels + "LevelButton3/Lock"));
		// Premium opened level 2 without any coins being given or spent.
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void PlayAndUnlockSinksAreLoggedWithThePlanetAndLevelId()
	{
		Fresh.Game();
		StoreGoods.SolarCoins.Give(30);
		Load();
		Scenes.Tap("PlanetButton1");
		Scenes.Tap("LevelButton2/Lock");
		Scenes.Tap("LevelButton2/Lock");
		Scenes.Tap("LevelButton2");
		Scenes.Tap("PlayButton");
		// The id 102 logged for the second level of the first planet is also what the stamina sink
		// for playing it carries.
		Assert.Contains("GameAnalytics resource event: flowType=GAResourceFlowTypeSink currency=CurrencySolarcoin amount=30 itemType=unlock itemId=102", log);
		Assert.Contains("GameAnalytics resource event: flowType=GAResourceFlowTypeSink currency=CurrencyStamina amount=1 itemType=play itemId=102", log);
	}

	// The 150-coin pack is the one the Seeds in-app message sells (StoreScreen buys it when the Seeds
	// link arrives), so its market purchase is reported as the Seeds-promoted one.
	[Fact]
	public void TheHundredFiftyCoinPackIsReportedAsTheSeedsPromotedPurchase()
	{
		Fresh.Game();
		// This test does not call Load, so it subscribes to the log itself.
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		SoomlaStore.Initialize(new StoreGoods());
		// A first StoreEvents object with the analytics component is destroyed and a second one
		// created; the Assert.Single below shows the destroyed one no longer reports the purchase.
		Object.Destroy(Scenes.Go("StoreEvents", null, typeof(GameAnalyticsSoomla)));
		Host.Frame();
		Scenes.Go("StoreEvents", null, typeof(GameAnalyticsSoomla));
		Host.Frame();
		// The market's answer is a static setting, so finally restores it for later tests even if
		// Buy throws.
		SoomlaStore.MarketAnswersPaid = true;
		try {
			StoreGoods.HUNDREDFIFTY_STARCOINS_PACK.Buy("150StarCoins pack purchased");
		} finally {
			SoomlaStore.MarketAnswersPaid = false;
		}
		Assert.Equal(150, StoreGoods.StarCoins.GetBalance());
		// Exactly one promoted-purchase line with the pack's key is logged, and no plain purchase
		// line for it.
		Assert.Single(log, m => m.StartsWith("Seeds Seeds-IAP event: key=starcoins_150 "));
		Assert.DoesNotContain(log, m => m.StartsWith("Seeds IAP event: key=starcoins_150 "));
	}
}
