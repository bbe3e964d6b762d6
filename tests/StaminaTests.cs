// Stamina (J9) and the network time it regenerates by: the level grid's stamina bar, with NetworkTime
// pointed at a time server on this machine whose clock the test moves.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StaminaTests : IDisposable
{
	static readonly DateTime T0 = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
	DateTime served = T0;
	readonly TimeServer server;
	readonly List<string> log = new List<string>();

	public StaminaTests()
	{
		server = new TimeServer(() => served);
	}

	public void Dispose()
	{
		server.Stop();
	}

	static NetworkTime Clock { get { return Singleton<NetworkTime>.Instance; } }

	static GameObject Bar(string child)
	{
		return GameObject.Find("StaminaBar").transform.Find(child).gameObject;
	}

	// A profile with the given saved stamina (none: a first start) opens the level grid scene.
	void LoadGrid(int savedStamina = -1, bool online = true, Action addToScene = null)
	{
		Fresh.Game();
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		if (savedStamina >= 0)
			StoreGoods.Stamina.ResetBalance(savedStamina);
		Scenes.RegisterAudio();
		Host.RegisterScene("PlanetSelection3D", () => { Scenes.BuildPlanetSelection(); addToScene?.Invoke(); });
		Host.RegisterScene("LoadingScreen", () => Scenes.BuildLoadingScreen());
		NetworkTime.ServerUrl = server.Start();
		if (!online)
			server.Stop();
		Host.LoadScene("PlanetSelection3D");
		Host.Frame();
	}

	// The fetch runs beside the frames: frames run until it is done (bounded).
	static void FramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++) {
			Thread.Sleep(5);
			Host.Frame();
		}
		Assert.True(done(), "the time fetch did not end");
	}

	static void FetchAgain(DateTime expected)
	{
		Clock.UpdateNetworkTime(true);
		FramesUntil(() => Clock.Now >= expected);
	}

	static void PlayLevel1()
	{
		Scenes.Tap("PlanetButton1");
		Scenes.Tap("LevelButton1");
		Scenes.Tap("PlayButton");
	}

	[Fact]
	public void PlayedPointComesBackWhenTheServedTimeMovesOnTwentyFiveMinutes()
	{
		LoadGrid();
		PlayLevel1();
		Assert.Equal(5, Stamina.Value);
		Assert.Equal(0, StoreGoods.StaminaTime.GetBalance()); // the time is not known yet
		FramesUntil(() => Clock.Now.Year != 1);
		Assert.Equal(T0, Stamina.STAMINA_TIME_ZERO.AddSeconds(StoreGoods.StaminaTime.GetBalance()));
		Assert.Equal("LoadingScreen", Application.loadedLevelName);

		Host.LoadScene("PlanetSelection3D"); // back at the grid
		Host.Frame();
		Assert.True(Bar("RegenTimer").activeSelf);
		served = T0.AddMinutes(25);
		FetchAgain(served);
		Assert.Equal(6, Stamina.Value);
		Assert.False(Bar("RegenTimer").activeSelf);
		Assert.Equal(0, StoreGoods.StaminaTime.GetBalance());
	}

	[Fact]
	public void TwentyFiveMinutesAtThreeGiveTwoAndTheBarCountsDownTheFiveMinutesLeft()
	{
		LoadGrid(savedStamina: 3);
		FramesUntil(() => Clock.Now.Year != 1); // the known time starts the timer
		served = T0.AddMinutes(25);
		FetchAgain(served);
		Assert.True(Bar("RegenTimer").activeSelf);
		Assert.Equal("5:00", Bar("RegenTimer").GetComponent<Text>().text);
		Assert.Equal("5", Bar("StaminaText").GetComponent<Text>().text);

		// The countdown runs in real time; at zero the bar takes the next point from Stamina.
		Host.RunSeconds(301);
		Assert.False(Bar("RegenTimer").activeSelf);
		Assert.Equal("6", Bar("StaminaText").GetComponent<Text>().text);
	}

	[Fact]
	public void WithNoServerTheTimeStaysUnknownNoTimerStartsAndTheBarShowsOffline()
	{
		LoadGrid(online: false);
		FramesUntil(() => log.Exists(m => m.StartsWith("NetworkTime: no time")));
		PlayLevel1();
		Assert.Equal(5, Stamina.Value);
		Assert.Equal(1, Clock.Now.Year);
		Assert.Equal(0, StoreGoods.StaminaTime.GetBalance());

		Host.Frame();
		Host.LoadScene("PlanetSelection3D");
		Host.Frame();
		Assert.True(Bar("NoNetworkIcon").activeSelf);
		Assert.False(Bar("RegenTimer").activeSelf);
	}

	[Fact]
	public void PremiumShowsInfinityCostsNothingHidesTheCostIconAndLeavingItRefills()
	{
		GameObject costIcon = null;
		LoadGrid(savedStamina: 2, addToScene: () => {
			GameObject cost = Scenes.Ui("PlayCost", null);
			costIcon = Scenes.Ui("Icon", cost.transform);
			Scenes.Add<StaminaCostIcon>(cost, "rectTransform", cost.GetComponent<RectTransform>(), "iconRectTransform", costIcon.GetComponent<RectTransform>());
		});
		Assert.True(costIcon.activeSelf);

		Stamina.IsPremiumMode = true;
		Assert.True(Bar("Infinity").activeSelf);
		Assert.False(Bar("StaminaText").activeSelf);
		Assert.False(Bar("NoNetworkIcon").activeSelf);
		Assert.False(costIcon.activeSelf);
		int before = Stamina.Value;
		PlayLevel1();
		Assert.Equal(before, Stamina.Value);

		Stamina.IsPremiumMode = false;
		Assert.Equal(6, Stamina.Value);
		Assert.True(costIcon.activeSelf);
		Assert.False(Bar("Infinity").activeSelf);
		Assert.Equal("6", Bar("StaminaText").GetComponent<Text>().text);
	}
}
