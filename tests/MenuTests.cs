// J1-J5: the main menus, settings, music and the planet carousel, in scenes built as the engine would load them.
using System.Reflection;
using Soomla;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Registers the menu, the settings scene and the named empty scenes, loads MainMenu and
	/// returns its component after one frame.
	/// </summary>
	static MainMenu StartMainMenu(params string[] scenes)
	{
		Scenes.RegisterAudio();
		Host.RegisterScene("MainMenu", () => Scenes.BuildMainMenu());
		Host.RegisterScene("Settings", BuildSettings);
		foreach (string scene in scenes)
			Host.RegisterScene(scene, () => { });
		Host.LoadScene("MainMenu");
		Host.Frame();
		return Object.FindObjectOfType<MainMenu>();
	}

	static void BuildSettings()
	{
		Transform canvas = Scenes.Ui("SettingsCanvas", null).transform;
		SettingsScript settings = Scenes.Go("Settings").AddComponent<SettingsScript>();
		GameObject confirm = Scenes.Ui("ResetConfirmationPopup", canvas);
		// Each button is bound to a handler on settings at creation; the fields the handlers use
		// are assigned afterwards by Scenes.Set.
		Scenes.Btn("ConfirmResetButton", confirm.transform, settings.OnResetDataConfirmed);
		Scenes.Btn("CancelResetButton", confirm.transform, settings.OnResetDataCancelled);
		// The confirmation popup starts hidden until ResetDataButton is tapped.
		confirm.SetActive(false);
		Scenes.Btn("ResetDataButton", canvas, settings.OnResetDataButtonClicked);
		Scenes.Btn("CloseSettingsButton", canvas, settings.OnCloseButtonClicked);
		Scenes.Set(settings, "settingsCanvas", canvas.gameObject, "soundToggle", Toggle("SoundToggle", canvas), "musicToggle", Toggle("MusicToggle", canvas),
			"soundSlider", VolumeSlider("SoundSlider", canvas), "musicSlider", VolumeSlider("MusicSlider", canvas), "musicMixer", new AudioMixer(),
			"soundVolumeTest", new AudioClip(), "creditsPanel", Scenes.Ui("CreditsPanel", canvas), "resetConfirmationPopup", confirm);
	}

	static Toggle Toggle(string name, Transform parent)
	{
		return Scenes.Ui(name, parent, typeof(Toggle)).GetComponent<Toggle>();
	}

	static Slider VolumeSlider(string name, Transform parent)
	{
		Slider slider = Scenes.Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
		slider.minValue = Volume.MIN_VOLUME;
		// The slider runs from MIN_VOLUME up to 0, so 0 is full volume.
		slider.maxValue = 0f;
		return slider;
	}

	static float Mixer(string parameter)
	{
		// Reads the private mixer field of the AudioManager singleton by reflection; a renamed
		// field makes GetField return null and this line throw.
		AudioMixer mixer = (AudioMixer)typeof(AudioManager).GetField("mixer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManager.Instance);
		mixer.GetFloat(parameter, out float value);
		return value;
	}

	static Slider SliderNamed(string name)
	{
		// GameObject.Find finds only active objects.
		return GameObject.Find(name).GetComponent<Slider>();
	}

	// J1
	[Fact]
	public void PlayLoadsTheTutorialOnTheFirstRunAndThenThePlanetSelection()
	{
		Fresh.Game();
		StartMainMenu("Level0", "PlanetSelection3D");
		Scenes.Tap("PlayButton");
		// The fade takes about one second: at 0.9 s the menu is still loaded, by 1.1 s Level0 is.
		Host.RunSeconds(0.9f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.RunSeconds(0.2f);
		Assert.Equal("Level0", Application.loadedLevelName);
		Assert.Equal("1", KeyValueStorage.GetValue("Tutorial_played"));

		// Going back to the menu directly, the second Play must choose the planet selection
		// because the tutorial flag is saved.
		Application.LoadLevel("MainMenu");
		Host.Frames(2);
		Scenes.Tap("PlayButton");
		Host.RunSeconds(1.1f);
		Assert.Equal(new[] { "MainMenu", "Level0", "MainMenu", "PlanetSelection3D" }, Host.SceneLog);
	}

	[Fact]
	public void ASecondPlayPressDuringTheFadeStartsNoSecondLoad()
	{
		Fresh.Game();
		StartMainMenu("Level0", "PlanetSelection3D");
		Scenes.Tap("PlayButton");
		Host.RunSeconds(0.5f);
		// A press half-way through the fade adds nothing to the scene log.
		Scenes.Tap("PlayButton");
		Host.RunSeconds(2f);
		Assert.Equal(new[] { "MainMenu", "Level0" }, Host.SceneLog);
	}

	// Issue 3: the scene loads only after the one-second fade; an empty name and later presses are ignored.
	[Fact]
	public void ChangeSceneLoadsOnlyTheFirstSceneAfterTheOneSecondFade()
	{
		Fresh.Game();
		MainMenu menu = StartMainMenu("Credits", "Achievements");
		// The empty name is ignored, so Credits is the first accepted request and Achievements,
		// half a second later, is dropped.
		menu.ChangeScene("");
		menu.ChangeScene("Credits");
		Host.RunSeconds(0.5f);
		menu.ChangeScene("Achievements");
		Host.RunSeconds(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.RunSeconds(1.5f);
		Assert.Equal(new[] { "MainMenu", "Credits" }, Host.SceneLog);
	}

	[Fact]
	public void MenuShowsTheVersionAndEscapeQuits()
	{
		Fresh.Game();
		StartMainMenu();
		Assert.Equal("Version " + Application.version, GameObject.Find("VersionText").GetComponent<Text>().text);
		// Holding Escape for one frame is enough for the menu to ask to quit.
		Host.Input.SetKey(KeyCode.Escape, true);
		Host.Frame();
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SettingsOpenAdditivelyOnceAndAreThenOnlyShown()
	{
		Fresh.Game();
		MainMenu menu = StartMainMenu();
		menu.OnSettingsButtonClicked();
		Host.Frames(2);
		Assert.Equal(new[] { "MainMenu", "Settings" }, Host.SceneLog);
		// Settings is loaded on top of the menu, whose PlayButton is still found.
		Assert.NotNull(GameObject.Find("PlayButton"));
		Scenes.Tap("CloseSettingsButton");
		// Closing makes SettingsCanvas unfindable; GameObject.Find cannot tell a hidden canvas
		// from a removed one.
		Assert.Null(GameObject.Find("SettingsCanvas"));

		menu.OnSettingsButtonClicked();
		Host.Frames(2);
		Assert.NotNull(GameObject.Find("SettingsCanvas"));
		// Reopening shows the canvas again without a third load.
		Assert.Equal(2, Host.SceneLog.Count);
	}

	// J3
	[Fact]
	public void SoundOffAndTheMusicSliderAreSavedAndReachTheMixer()
	{
		Fresh.Game();
		StartMainMenu().OnSettingsButtonClicked();
		Host.Frames(2);
		Scenes.Tap("SoundToggle");
		SliderNamed("MusicSlider").value = -10f;
		Host.Frame();

		Assert.False(Volume.SoundEnabled);
		// The default of 1 in GetInt means a 0 here was written by the toggle.
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
		Assert.Equal(Volume.MUTE_VOLUME, Mixer("SoundVol"));
		Assert.Equal(-10f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(-10f, Mixer("MusicVol"));
	}

	[Fact]
	public void MusicSliderAtItsMinimumTurnsMusicOffAndTurningItOnRaisesTheSlider()
	{
		Fresh.Game();
		StartMainMenu().OnSettingsButtonClicked();
		Host.Frames(2);
		// Setting the value fires the slider's handlers at once, with no frame in between.
		SliderNamed("MusicSlider").value = Volume.MIN_VOLUME;
		Assert.False(GameObject.Find("MusicToggle").GetComponent<Toggle>().isOn);
		Assert.Equal(Volume.MUTE_VOLUME, Mixer("MusicVol"));

		Scenes.Tap("MusicToggle");
		// Turning music on raises the slider to its maximum, 0, and the mixer follows.
		Assert.Equal(0f, SliderNamed("MusicSlider").value);
		Assert.Equal(0f, Mixer("MusicVol"));
	}

	[Fact]
	public void ResetProgressAsksFirstAndDeletesOnlyWhenConfirmed()
	{
		Fresh.Game();
		StartMainMenu().OnSettingsButtonClicked();
		Host.Frames(2);
		World.Instance.Planets[0].Levels[0].SetScore(100, 50, Collectible.CollectiblesCollected.None);
		// Together with the score above, this creates the saved keys Level101 and NewPlanet2 that
		// the reset must delete.
		World.Instance.Planets[1].CanUnlock = true;

		Scenes.Tap("ResetDataButton");
		Scenes.Tap("CancelResetButton");
		Assert.Null(GameObject.Find("ResetConfirmationPopup"));
		// Cancelling only hides the popup; the saved score survives.
		Assert.NotNull(KeyValueStorage.GetValue("Level101"));

		Scenes.Tap("ResetDataButton");
		Assert.NotNull(KeyValueStorage.GetValue("NewPlanet2"));
		Scenes.Tap("ConfirmResetButton");
		Assert.Null(KeyValueStorage.GetValue("Level101"));
		Assert.Null(KeyValueStorage.GetValue("NewPlanet2"));
		// The reset also clears the objects in memory, not just the saved keys.
		Assert.Equal(0, World.Instance.Planets[0].Levels[0].Score);
		Assert.False(World.Instance.Planets[1].CanUnlock);
	}

	// J2: the older touch menu
	static void StartTouchMenu()
	{
		Host.RegisterScene("TouchMenu", () => {
			// Each zone's name is mapped to the name of a menu button.
			Scenes.Add<TouchController>(Scenes.Go("TouchController"), "touchZones", new[] { Zone("PLAY", "Play"), Zone("ACHIEVEMENTS", "Achievements"),
				Zone("HIGHSCORES", "Highscores"), Zone("SETTINGS", "Settings"), Zone("CREDITS", "Credits") });
			Scenes.Go("ButtonManager").AddComponent<MainMenuButtonManager>();
		});
		foreach (string scene in new[] { "PlanetSelection3D", "Achievements", "Highscores", "Settings", "Credits" })
			Host.RegisterScene(scene, () => { });
		Host.LoadScene("TouchMenu");
	}

	static TouchZone Zone(string name, string button)
	{
		return new TouchZone { name = name, buttonName = button };
	}

	[Theory]
	[InlineData("PLAY", "PlanetSelection3D")]
	[InlineData("ACHIEVEMENTS", "Achievements")]
	[InlineData("HIGHSCORES", "Highscores")]
	[InlineData("SETTINGS", "Settings")]
	[InlineData("CREDITS", "Credits")]
	public void ATouchZoneLoadsItsSceneAfterTheFade(string zone, string scene)
	{
		Fresh.Game();
		StartTouchMenu();
		// The zones become usable only after a wait; at 1.5 s they are still hidden.
		Host.RunSeconds(2.1f);
		CFInput.ctrl.GetZone(zone).Press();
		Host.RunSeconds(0.9f);
		Assert.Equal("TouchMenu", Application.loadedLevelName);
		Host.RunSeconds(0.2f);
		// The same one-second fade: at 0.9 s the touch menu is still loaded, at 1.1 s the zone's
		// scene is.
		Assert.Equal(new[] { "TouchMenu", scene }, Host.SceneLog);
	}

	[Fact]
	public void TouchZonesAreHiddenDuringTheWaitAndOnlyTheFirstPressCounts()
	{
		Fresh.Game();
		StartTouchMenu();
		Host.RunSeconds(1.5f);
		TouchZone play = CFInput.ctrl.GetZone("PLAY");
		Assert.False(play.visible);
		// A press on the hidden zone is ignored, so no scene loads even after it becomes visible.
		play.Press();
		Host.RunSeconds(0.6f);
		Assert.True(play.visible);
		Host.RunSeconds(1.5f);
		Assert.Single(Host.SceneLog);

		CFInput.ctrl.GetZone("CREDITS").Press();
		Host.RunSeconds(0.5f);
		// The PLAY press half a second after CREDITS is ignored, so only Credits loads.
		play.Press();
		Host.RunSeconds(1.5f);
		Assert.Equal(new[] { "TouchMenu", "Credits" }, Host.SceneLog);
	}

	// J4: scenes S0, S1, ... have the build indices the music rules read
	static void RegisterNumberedScenes(int count)
	{
		Scenes.RegisterAudio();
		// Registering in order gives S0, S1, ... the build indices 0, 1, ...
		for (int i = 0; i < count; i++)
			Host.RegisterScene("S" + i, () => { });
	}

	[Fact]
	public void MusicFollowsThePlanetAndLevelWithOneAudioManagerAcrossLoads()
	{
		Fresh.Game();
		RegisterNumberedScenes(8);
		LevelSelection.CurrentPlanet = 1;
		LevelSelection.CurrentLevel = 5;
		// Planet 1, level 5 in scene 6 plays track 2.
		Host.LoadScene("S6");
		AudioManager audio = AudioManager.Instance;
		Assert.Same(Resources.Load("BGM/2"), audio.MusicSource.clip);

		LevelSelection.CurrentLevel = 8;
		Application.LoadLevel("S7");
		Host.Frame();
		// Level 8 in scene 7 switches the same manager to track 3.
		Assert.Same(Resources.Load("BGM/3"), audio.MusicSource.clip);
		Assert.Same(audio, AudioManager.Instance);
		Assert.Single(Object.FindObjectsOfType<AudioManager>());

		// A second AudioManager from the prefab is removed after a frame, leaving the original
		// instance.
		Object.Instantiate(Resources.Load("AudioManager"));
		Host.Frame();
		Assert.Same(audio, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
	}

	[Theory]
	[InlineData(2, 4, 6, 4)]
	[InlineData(3, 7, 6, 8)]
	[InlineData(1, 5, 40, 10)]
	[InlineData(1, 5, 43, 0)]
	public void TheTrackIsChosenByPlanetLevelAndScene(int planet, int level, int scene, int track)
	{
		Fresh.Game();
		// 44 scenes make index 43 loadable; the first load at S6 creates the AudioManager that
		// survives the later load.
		RegisterNumberedScenes(44);
		LevelSelection.CurrentPlanet = 1;
		LevelSelection.CurrentLevel = 1;
		Host.LoadScene("S6");
		AudioManager audio = AudioManager.Instance;
		LevelSelection.CurrentPlanet = planet;
		LevelSelection.CurrentLevel = level;
		Application.LoadLevel("S" + scene);
		Host.Frame();
		Assert.Same(Resources.Load("BGM/" + track), audio.MusicSource.clip);
	}

	// J5: the planet carousel
	static UIPlanetSelectionManager StartCarousel()
	{
		Scenes.RegisterAudio();
		Host.RegisterScene("PlanetSelection3D", () => { });
		Host.RegisterScene("Carousel", () => {
			Transform canvas = Scenes.Ui("Canvas", null).transform;
			GameObject panel = Scenes.Ui("ScrollPanel", canvas, typeof(EventTrigger));
			Button[] planets = new Button[3];
			for (int i = 0; i < planets.Length; i++) {
				planets[i] = Scenes.Btn("Planet" + (i + 1), panel.transform, null);
				// Planets sit 600 units apart, at x 0, 600 and 1200 of the panel.
				planets[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(600f * i, 0f);
			}
			UIPlanetSelectionManager manager = Scenes.Add<UIPlanetSelectionManager>(Scenes.Go("PlanetSelectionManager"), "ScrollPanel", panel.GetComponent<RectTransform>(),
				"PlanetButtons", planets, "SnapPosition", Scenes.Ui("SnapPosition", canvas).GetComponent<RectTransform>(), "swipeSound", new AudioClip(), "backSound", new AudioClip());
			EventTrigger trigger = panel.GetComponent<EventTrigger>();
			trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.BeginDrag });
			// triggers[0] and triggers[1] match the order in which the two entries were added.
			trigger.triggers[0].callback.AddListener(data => manager.BeginDraggingPlanets());
			trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.EndDrag });
			trigger.triggers[1].callback.AddListener(data => manager.EndDraggingPlanets());
		});
		Host.LoadScene("Carousel");
		Host.Frame();
		return Object.FindObjectOfType<UIPlanetSelectionManager>();
	}

	[Fact]
	public void ADragEndingNearerTheNextPlanetSnapsToIt()
	{
		Fresh.Game();
		UIPlanetSelectionManager carousel = StartCarousel();
		GameObject panel = GameObject.Find("ScrollPanel");
		ExecuteEvents.Execute(panel, new PointerEventData(null), ExecuteEvents.beginDragHandler);
		carousel.ScrollPanel.anchoredPosition = new Vector2(-400f, 0f);
		Host.Frames(10);
		// While a drag is in progress the panel keeps the position it was moved to for 10 frames.
		Assert.Equal(-400f, carousel.ScrollPanel.anchoredPosition.x);

		ExecuteEvents.Execute(panel, new PointerEventData(null), ExecuteEvents.endDragHandler);
		Host.RunSeconds(1f);
		// At -400 the panel is 200 from planet 2's -600 and 400 from planet 1's 0, so it snaps to
		// -600 within a second.
		Assert.Equal(-600f, carousel.ScrollPanel.anchoredPosition.x, 1);
	}

	[Fact]
	public void LoadSceneClearsTheLevelAndLoadsAfterTheFade()
	{
		Fresh.Game();
		UIPlanetSelectionManager carousel = StartCarousel();
		LevelSelection.CurrentLevel = 4;
		carousel.LoadScene("PlanetSelection3D");
		// The current level is cleared at once, before the fade finishes.
		Assert.Null(World.Instance.GetCurrentLevel());
		Host.RunSeconds(0.9f);
		Assert.Equal("Carousel", Application.loadedLevelName);
		Host.RunSeconds(0.2f);
		Assert.Equal("PlanetSelection3D", Application.loadedLevelName);
	}
}
