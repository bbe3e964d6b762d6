// Example host, playing the engine's part: builds in code, as the engine would load them, the scenes and
// assets of the walk-through (the tests build theirs with it too), and sends taps and trigger contacts.
// Art and sounds are blank placeholders. A level's player is built first: its Awake finds the UI first.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Bundles the parts BuildLevel makes so a caller can reach them without searching the scene; Items
/// holds the collectibles in the order they were placed along x.
/// </summary>
public class LevelScene
{
	public PlayerControl Control;
	public GameObject Player, Camera, LevelEnd;
	public Stats Stats;
	public Timer Timer;
	public List<GameObject> Items = new List<GameObject>();
}

public static class Scenes
{
	/// <summary>
	/// Looked up by name on every read; the masks below are built from it as 1 &lt;&lt;
	/// GroundLayer, so for layer 8 the mask is 256.
	/// </summary>
	public static int GroundLayer { get { return LayerMask.NameToLayer("Ground"); } }

	/// <summary>
	/// Audio goes in first, then each scene name gets the builder that makes its objects; Level0
	/// gets no collectibles, Level1 one SolarCoin, and TutorialCutscene holds only a CutsceneExit.
	/// </summary>
	public static void RegisterAll()
	{
		RegisterAudio();
		Host.RegisterScene("MainMenu", () => BuildMainMenu());
		Host.RegisterScene("Level0", () => BuildLevel());
		Host.RegisterScene("Level1", () => BuildLevel(Collectible.CollectibleType.SolarCoin));
		Host.RegisterScene("TutorialCutscene", () => Go("CutsceneExit").AddComponent<CutsceneExit>());
		Host.RegisterScene("PlanetSelection3D", () => BuildPlanetSelection());
		Host.RegisterScene("LoadingScreen", () => BuildLoadingScreen());
	}

	public static void RegisterAudio()
	{
		Host.RegisterResource("AudioManager", Host.Prefab(BuildAudioManager));
		// The bound is inclusive, so eleven clips are registered, BGM/0 through BGM/10.
		for (int i = 0; i <= 10; i++)
			Host.RegisterResource("BGM/" + i, new AudioClip());
	}

	/// <summary>
	/// Stands in for a finger: the object is found by name and a left-button click goes to its
	/// pointer-click handlers, which for a Button runs its onClick. A missing name throws at once
	/// rather than letting the walk-through run on without the tap.
	/// </summary>
	public static void Tap(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
			throw new InvalidOperationException("nothing to tap: " + name);
		ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }, ExecuteEvents.pointerClickHandler);
	}

	public static Collider2D PlayerCollider()
	{
		PlayerControl player = PlayerControl.instance;
		// In the Water state the jelly's central point carries the body's collider; any other
		// state uses the collider on the current form's object.
		if (player.currentState == PlayerControl.State.Water)
			return player.JellySprite.CentralPoint.Collider2D;
		return ((Component)player.CurrentCharControl).GetComponent<Collider2D>();
	}

	/// <summary>
	/// Delivers OnTriggerEnter2D to the trigger's components with the player's collider as
	/// argument, the call physics would make on an overlap, without moving the player.
	/// </summary>
	public static void PlayerTouches(GameObject trigger)
	{
		trigger.SendMessage("OnTriggerEnter2D", PlayerCollider());
	}

	public static void PlayerTouches(string name)
	{
		GameObject trigger = GameObject.Find(name);
		// As in Tap, a name not found throws.
		if (trigger == null)
			throw new InvalidOperationException("nothing to touch: " + name);
		PlayerTouches(trigger);
	}

	/// <summary>
	/// Components are added as the object is made; SetParent with worldPositionStays false keeps
	/// the local position at zero, so a child sits on its parent's origin.
	/// </summary>
	public static GameObject Go(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		// RectTransform leads the list so UI components such as Image, Slider or Text come onto an
		// object that already has one.
		return Go(name, parent, [typeof(RectTransform), .. components]);
	}

	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		return Set(go.AddComponent<T>(), fields);
	}

	/// <summary>
	/// fields holds name and value pairs: even entries are field names, each followed by its value,
	/// so ("mixer", m) hands Host.SetField the name "mixer" and m. Pairs are set in order, so a
	/// later pair with the same name wins.
	/// </summary>
	public static T Set<T>(T component, params object[] fields) where T : Component
	{
		for (int i = 0; i < fields.Length; i += 2)
			Host.SetField(component, (string)fields[i], fields[i + 1]);
		return component;
	}

	public static Button Btn(string name, Transform parent, UnityAction onClick)
	{
		Button button = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		// A null action leaves the button without a listener, as for the details popup's stars.
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	static Text Label(string name, Transform parent)
	{
		return Ui(name, parent, typeof(Text)).GetComponent<Text>();
	}

	/// <summary>
	/// Hands Host.Prefab a builder for a parentless object with the given components; the death,
	/// crash, poof and health-change assets below are made this way.
	/// </summary>
	static GameObject Asset(string name, params Type[] components)
	{
		return Host.Prefab(() => Go(name, null, components));
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		return Go(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
	}

	static GameObject[] Bars(string name, Transform parent, int count)
	{
		// Names count down: with count 5 the array is Life5, Life4, Life3, Life2, Life1, so index
		// 0 holds the highest number, and the children are created in that order.
		GameObject[] bars = new GameObject[count];
		for (int i = 0; i < count; i++)
			bars[i] = Ui(name + (count - i), parent, typeof(Image));
		return bars;
	}

	static GameObject BuildAudioManager()
	{
		GameObject go = new GameObject("AudioManager");
		// The mixer goes in by field name while the two sources are assigned directly, each on a
		// child object of its own.
		AudioManager manager = Add<AudioManager>(go, "mixer", new AudioMixer());
		manager.MusicSource = Go("MusicSource", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		manager.SoundSource = Go("SoundSource", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		return go;
	}

	public static MainMenu BuildMainMenu()
	{
		Transform canvas = Ui("Canvas", null).transform;
		// The menu sits on its own object apart from the Canvas; the version label and PlayButton
		// live on the Canvas, and the button calls the menu's handler.
		MainMenu menu = Add<MainMenu>(Go("MainMenu"), "clickSound", new AudioClip(), "versionText", Label("VersionText", canvas));
		Btn("PlayButton", canvas, menu.OnPlayButtonClicked);
		return menu;
	}

	public static LevelLoadingScreen BuildLoadingScreen()
	{
		Slider bar = Ui("ProgressBar", Ui("Canvas", null).transform, typeof(Slider)).GetComponent<Slider>();
		return Add<LevelLoadingScreen>(Go("LevelLoadingScreen"), "progressBar", bar);
	}

	/// <summary>
	/// Lays the level out along x: the player at 0, one trigger per item at x = 3, 6, 9 and so on,
	/// and LevelEnd one step past the last. With one SolarCoin the coin is at 3 and LevelEnd at 6;
	/// with none, LevelEnd is at 3.
	/// </summary>
	public static LevelScene BuildLevel(params Collectible.CollectibleType[] items)
	{
		LevelScene level = new LevelScene();
		level.Control = BuildPlayer(new Vector3(0f, 0.5f, 0f));
		level.Player = level.Control.gameObject;
		level.Stats = level.Player.GetComponent<Stats>();
		level.Camera = Go("Main Camera", null, typeof(Camera), typeof(Animator), typeof(PlayerCamera));
		// This tag is what Camera.main looks for.
		level.Camera.tag = "MainCamera";
		// The ground box is centred at y = -0.5 and 1 high, so its top is at y = 0 under the
		// player at 0.5; it is 200 wide, from x = -100 to 100.
		GameObject ground = Go("Ground", null, typeof(BoxCollider2D));
		ground.tag = "Ground";
		ground.layer = GroundLayer;
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.GetComponent<BoxCollider2D>().size = new Vector2(200f, 1f);
		level.Timer = BuildLevelUi();
		for (int i = 0; i < items.Length; i++)
			level.Items.Add(Add<CollectibleTrigger>(Trigger(items[i].ToString(), 3f * (i + 1)), "Type", items[i], "pickUpSound", new AudioClip()).gameObject);
		level.LevelEnd = Trigger("LevelEnd", 3f * (items.Length + 1));
		level.LevelEnd.AddComponent<LevelEnd>();
		return level;
	}

	/// <summary>
	/// Marked as a trigger so contact raises trigger events, and placed at y = 0.5, the player's
	/// height.
	/// </summary>
	static GameObject Trigger(string name, float x)
	{
		GameObject go = Go(name, null, typeof(BoxCollider2D));
		go.transform.position = new Vector3(x, 0.5f, 0f);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		return go;
	}

	/// <summary>
	/// Builds the Player root with three form children, Water (jelly and Whalter), Phrost and
	/// Whisper, each tagged Player and carrying its own PlayerCollisionDetection; damage handling,
	/// Stats and PlayerControl sit on the root, and PlayerControl is handed the three forms and the
	/// jelly after it is added.
	/// </summary>
	static PlayerControl BuildPlayer(Vector3 position)
	{
		GameObject player = Go("Player", null, typeof(AudioSource));
		player.tag = "Player";
		player.transform.position = position;
		// The jelly keeps this Rigidbody2D at its body's velocity: PlayerCollisionDetection's piston rule reads it.
		GameObject water = Go("Water", player.transform, typeof(SpriteRenderer), typeof(Rigidbody2D));
		water.tag = "Player";
		UnityJellySprite jelly = water.AddComponent<UnityJellySprite>();
		Whalter whalter = Add<Whalter>(water, "deathParticles", Asset("WaterDeath"), "powerUpEffect", Particles("PowerUpEffect", water.transform),
			"jumpSound", new AudioClip(), "transformSound", new AudioClip(), "deathSound", new AudioClip());
		// The int shift converts implicitly to a LayerMask here.
		whalter.groundMask = 1 << GroundLayer;
		Collisions(water);
		Phrost phrost = Form<Phrost>(player.transform, "Phrost", typeof(BoxCollider2D));
		phrost.groundMask = 1 << GroundLayer;
		Whisper whisper = Form<Whisper>(player.transform, "Whisper", typeof(CircleCollider2D), "hoverSound", new AudioClip());
		whisper.hoverGroundEffect = Go("HoverGroundEffect", whisper.transform, typeof(ParticleSystem));
		whisper.hoverParticles = Particles("HoverParticles", whisper.transform);
		// The shield object is made as a child of the Phrost form, not of the root.
		Add<PlayerDamageRegistration>(player, "phrostShield", Go("PhrostShield", phrost.transform), "crashParticles", Asset("Crash"),
			"hpPlusObj", Asset("HpPlus"), "hpMinusObj", Asset("HpMinus"), "hpMinusObj2", Asset("HpMinus2"), "shieldBreakObj", Asset("ShieldBreak"),
			"waterDamageSound", new AudioClip(), "iceDamageSound", new AudioClip(), "cloudDamageSound", new AudioClip(), "boilingSound", new AudioClip());
		player.AddComponent<Stats>();
		PlayerControl control = Add<PlayerControl>(player, "transformPoof", Asset("Poof"));
		control.whalterScript = whalter;
		control.phrostScript = phrost;
		control.whisperScript = whisper;
		control.JellySprite = jelly;
		return control;
	}

	/// <summary>
	/// Each form gets a Rigidbody2D, the given collider and an Animator, plus a Character child
	/// holding a Shadow and an inactive CharacterPowerUpped child for the powered look.
	/// </summary>
	static T Form<T>(Transform player, string name, Type collider, params object[] fields) where T : Component
	{
		GameObject go = Go(name, player, typeof(Rigidbody2D), collider, typeof(Animator));
		go.tag = "Player";
		Collisions(go);
		GameObject normal = Go("Character", go.transform);
		Go("Shadow", normal.transform);
		GameObject powered = Go("CharacterPowerUpped", go.transform);
		powered.SetActive(false);
		// The caller's pairs come first and the shared ones after, so a shared name would override
		// the caller's. The death asset is named after the form, as PhrostDeath, and the mask is
		// cast because a boxed int would not turn into a LayerMask when passed as an object.
		return Add<T>(go, [.. fields, "characterNormal", normal, "characterPowerUpped", powered, "powerUpEffect", Particles("PowerUpEffect", go.transform),
			"deathParticles", Asset(name + "Death", typeof(Rigidbody2D)), "transformSound", new AudioClip(), "deathSound", new AudioClip(),
			"groundMask", (LayerMask)(1 << GroundLayer)]);
	}

	static void Collisions(GameObject form)
	{
		Add<PlayerCollisionDetection>(form, "impactSound", new AudioClip(), "impactSound2", new AudioClip(), "shieldKnockSound", new AudioClip());
	}

	/// <summary>
	/// Builds the level UI under UICanvases: the in-game canvas with health, heat and timer, the
	/// joystick canvas and the failed-level canvas, then the pause and form-switch controls; the
	/// Timer is returned for LevelScene.
	/// </summary>
	static Timer BuildLevelUi()
	{
		Transform canvases = Go("UICanvases").transform;
		Transform inGame = Ui("InGameCanvas", canvases).transform;
		Transform top = Ui("TopRowIndicators", inGame).transform;
		GameObject health = Ui("HealthBar", top);
		Transform content = Ui("HorizontalContent", health.transform).transform;
		GameObject shieldIcon = Ui("Shield", Ui("Hearth", content).transform, typeof(Image));
		// Five life bars; the shield bar is a child of lives[0], which is Life5.
		GameObject[] lives = Bars("Life", Ui("LifeBarsHorizontalContent", content).transform, 5);
		Add<HealthBar>(health, "meterBars", lives, "shieldIcon", shieldIcon, "shieldBar", Ui("ShieldBar", lives[0].transform, typeof(Image)));
		GameObject heat = Ui("HeatBar", top);
		// Six heat bars, Heat6 first.
		Add<HeatBar>(heat, "meterBars", Bars("Heat", Ui("Content", heat.transform).transform, 6));
		Timer timer = Ui("Timer", top, typeof(Timer)).GetComponent<Timer>();
		Label("TimerText", timer.transform);

		Transform joystickCanvas = Ui("CanvasForJoystick", canvases).transform;
		GameObject left = Ui("LeftSideControl", joystickCanvas, typeof(Image), typeof(EventTrigger));
		GameObject right = Ui("RightSideControl", joystickCanvas, typeof(Image), typeof(EventTrigger));
		GameObject joystickGo = Ui("Joystick", left.transform, typeof(Slider));
		// With Slider's default maximum of 1 the stick's range becomes -1 to 1, centred on zero.
		joystickGo.GetComponent<Slider>().minValue = -1f;
		GameObject slideArea = Ui("HandleSlideArea", joystickGo.transform);
		Ui("Handle", slideArea.transform, typeof(Image));
		Joystick joystick = Add<Joystick>(joystickGo, "handleSlideArea", slideArea.GetComponent<RectTransform>());
		Ui("SlowMotionBlur", joystickCanvas, typeof(Animator));

		Transform failedCanvas = Ui("LevelFailed", canvases).transform;
		// One out-of-stamina popup is shared by the failed-level popup and the pause screen.
		GameObject outOfStamina = BuildOutOfStaminaPopup(failedCanvas);
		LevelFailedPopup failed = Add<LevelFailedPopup>(Ui("LevelFailedPopup", failedCanvas), "outOfStaminaPopup", outOfStamina, "joystick", joystick);
		Btn("ContinueButton", failed.transform, failed.OnContinueButtonClicked);

		// Made with Ui rather than Btn because the pause screen needs this object when it is
		// added, while the listener needs the pause screen, so the listener is attached once both
		// exist.
		GameObject pauseButton = Ui("PauseButton", inGame, typeof(Image), typeof(Button));
		GameObject tint = Ui("BackgroundTint", inGame, typeof(Image));
		tint.SetActive(false);
		GameObject pauseGo = Ui("PauseScreen", inGame);
		PauseScreen pause = Add<PauseScreen>(pauseGo, "rightSideControl", right, "leftSideControl", left, "backgroundTint", tint, "pauseButton", pauseButton,
			"staminaCostIcon", Ui("StaminaCostIcon", pauseGo.transform, typeof(Image)), "outOfStaminaPopup", outOfStamina, "joystick", joystick);
		pauseButton.GetComponent<Button>().onClick.AddListener(() => pause.TogglePauseScreen());
		Btn("ResumeButton", pauseGo.transform, () => pause.TogglePauseScreen());
		Btn("RestartButton", pauseGo.transform, pause.RestartLevel);
		Btn("PlanetSelectionButton", pauseGo.transform, pause.LoadPlanetSelection);

		// The form panel starts hidden; StatesControl is given it along with its three form icons.
		GameObject panel = Ui("StatesChangePanelNew", inGame);
		panel.SetActive(false);
		// StatesControl sits on the in-game canvas itself and receives the right side control's
		// EventTrigger.
		Add<StatesControl>(inGame.gameObject, "StatesButton", Ui("StatesButton", inGame, typeof(Image), typeof(Button)).GetComponent<Button>(),
			"eventTrigger", right.GetComponent<EventTrigger>(), "keyImage", Icon("KeyImage", inGame), "rescueeImage", Icon("RescueeImage", inGame),
			"StatesChangePanelNew", panel, "WhisperImage", Icon("WhisperImage", panel.transform), "WalterImage", Icon("WalterImage", panel.transform),
			"PhrostImage", Icon("PhrostImage", panel.transform));
		return timer;
	}

	static Image Icon(string name, Transform parent)
	{
		Image image = Ui(name, parent, typeof(Image)).GetComponent<Image>();
		// Starts disabled, so each icon stays hidden until shown.
		image.enabled = false;
		return image;
	}

	/// <summary>
	/// Used by both the level UI and planet selection; the popup gets its header, currency image
	/// and two sprites, and its two buttons call its handlers.
	/// </summary>
	static GameObject BuildOutOfStaminaPopup(Transform parent)
	{
		GameObject go = Ui("OutOfStaminaPopup", parent);
		OutOfStaminaPopup popup = Add<OutOfStaminaPopup>(go, "headerText", Label("Header", go.transform), "currencyImage", Ui("Currency", go.transform, typeof(Image)).GetComponent<Image>(),
			"staminaIconSprite", new Sprite(), "coinIconSprite", new Sprite());
		Btn("GetStaminaButton", go.transform, popup.OnGetStaminaButtonClicked);
		Btn("CloseButton", go.transform, popup.OnCloseButtonClicked);
		return go;
	}

	/// <summary>
	/// The LevelSelection component is made first so the button actions can close over it; its
	/// fields are set at the end with Set, once every screen and popup they refer to exists.
	/// </summary>
	public static LevelSelection BuildPlanetSelection()
	{
		LevelSelection selection = Go("LevelSelection").AddComponent<LevelSelection>();
		Transform canvas = Ui("Canvas", null).transform;
		GameObject planets = Ui("PlanetSelectionScreen", canvas);
		LevelSelectButton[] planetButtons = new LevelSelectButton[3];
		for (int i = 0; i < planetButtons.Length; i++) {
			// Copied inside the loop so each action keeps its own planet, 1 to 3; a for loop's
			// counter is one variable shared by every closure, which would see only its final
			// value. Planet buttons get LevelNum 0, -1 and -2 and show no stars.
			int planet = i + 1;
			planetButtons[i] = SelectButton("PlanetButton" + planet, planets.transform, -i, false, () => selection.OnPlanetSelected(planet), selection);
		}
		GameObject levels = Ui("LevelSelectionScreen", canvas);
		GameObject[] planetImages = { Ui("PlanetImage1", levels.transform), Ui("PlanetImage2", levels.transform), Ui("PlanetImage3", levels.transform) };
		GameObject tutorial = Btn("TutorialButton", levels.transform, () => selection.OnLevelButtonClicked(0)).gameObject;
		// Eleven level buttons, LevelButton1 to LevelButton11, each with LevelNum equal to its
		// number and stars shown; the walk-through taps LevelButton1.
		LevelSelectButton[] levelButtons = new LevelSelectButton[11];
		for (int i = 0; i < levelButtons.Length; i++) {
			int level = i + 1;
			levelButtons[i] = SelectButton("LevelButton" + level, levels.transform, level, true, () => selection.OnLevelButtonClicked(level), selection);
		}
		Btn("BackButton", levels.transform, selection.OnBackButtonClicked);

		GameObject details = Ui("LevelDetailsPopup", canvas);
		Transform d = details.transform;
		// The details popup gets a label for each stat and three star buttons without actions.
		LevelDetailsPopup detailsPopup = Add<LevelDetailsPopup>(details, "headerText", Label("Header", d), "scoreText", Label("Score", d), "timeText", Label("Time", d),
			"targetTimeText", Label("TargetTime", d), "devsBestText", Label("DevsBest", d), "collectiblesText", Label("Collectibles", d),
			"thirdStarLabelText", Label("ThirdStarLabel", d), "stars", new[] { Btn("Star1", d, null), Btn("Star2", d, null), Btn("Star3", d, null) });
		// The walk-through taps this PlayButton after choosing LevelButton1.
		Btn("PlayButton", d, selection.OnPlayButtonClicked);
		Btn("CloseButton", d, detailsPopup.OnCloseButtonClicked);

		GameObject unlock = Ui("UnlockPopup", canvas);
		Add<UnlockLevelPopup>(unlock, "priceText", Label("Price", unlock.transform));
		GameObject outOfStamina = BuildOutOfStaminaPopup(canvas);
		GameObject newPlanet = Ui("NewPlanetAvailablePopup", canvas);
		NewPlanetAvailablePopup newPlanetPopup = Add<NewPlanetAvailablePopup>(newPlanet, "desertPlanet", Ui("Desert", newPlanet.transform),
			"swampPlanet", Ui("Swamp", newPlanet.transform), "levelSelectionScript", selection);
		Btn("PlanetButton", newPlanet.transform, newPlanetPopup.OnPlanetButtonClicked);
		Btn("CloseButton", newPlanet.transform, newPlanetPopup.OnCloseButtonClicked);

		GameObject stamina = Ui("StaminaBar", canvas);
		// Stamina reuses HealthBar as its meter with one bar per stamina point, Stamina.MaxStamina
		// of them, and StaminaBar beside it for the regen timer, text and icons.
		Add<HealthBar>(stamina, "meterBars", Bars("Stamina", stamina.transform, Stamina.MaxStamina));
		Add<StaminaBar>(stamina, "regenTimer", Ui("RegenTimer", stamina.transform, typeof(Text)), "staminaText", Label("StaminaText", stamina.transform),
			"infinitySymbolObject", Ui("Infinity", stamina.transform), "noNetworkIconAnimator", Ui("NoNetworkIcon", stamina.transform, typeof(Animator)).GetComponent<Animator>());

		return Set(selection, "planetSelectionScreen", planets, "levelSelectionScreen", levels, "planetImages", planetImages, "tutorialButton", tutorial,
			"levelDetailsPopup", details, "unlockPopup", unlock, "outOfStaminaPopup", outOfStamina, "levelButtonScripts", levelButtons,
			"planetButtonScripts", planetButtons, "clickSound", new AudioClip(), "backSound", new AudioClip(), "newPlanetAvailablePopup", newPlanetPopup);
	}

	/// <summary>
	/// Each select button has a Lock child button that passes the whole button object to
	/// OnUnlockButtonClicked, a row of three star images and a Medal; LevelNum is assigned after
	/// Add.
	/// </summary>
	static LevelSelectButton SelectButton(string name, Transform parent, int number, bool stars, UnityAction onClick, LevelSelection selection)
	{
		GameObject go = Btn(name, parent, onClick).gameObject;
		Btn("Lock", go.transform, () => selection.OnUnlockButtonClicked(go));
		Transform starRow = Ui("Stars", go.transform).transform;
		for (int i = 1; i <= 3; i++)
			Ui("Star" + i, starRow, typeof(Image));
		LevelSelectButton button = Add<LevelSelectButton>(go, "medal", Ui("Medal", go.transform), "showStars", stars);
		button.LevelNum = number;
		return button;
	}
}
