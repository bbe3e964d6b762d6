/*
 * Runs the planet selection and level selection menus. ActivateScreen switches between the two
 * screens. Lock states for planet and level buttons come from World. An unlock popup confirms
 * purchases, and a chosen level is started through the LoadingScreen scene after stamina is spent.
 * The static CurrentPlanet and CurrentLevel keep the selection across scene loads and, when unset,
 * are parsed from the loaded scene name. Start reopens the level screen when a level is already
 * known and otherwise shows the planet screen. It also subscribes to premium changes to refresh
 * whichever grid is visible, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class LevelSelection : MonoBehaviour {
	#region constant field

	#endregion

	#region field
	[SerializeField]
	private GameObject planetSelectionScreen;

	[SerializeField]
	private GameObject levelSelectionScreen;

	[SerializeField]
	private GameObject[] planetImages;

	[SerializeField]
	private GameObject tutorialButton;

	[SerializeField]
	private GameObject levelDetailsPopup;

	[SerializeField]
	private GameObject unlockPopup;

	[SerializeField]
	private GameObject outOfStaminaPopup;

	[SerializeField]
	private LevelSelectButton[] levelButtonScripts;

	[SerializeField]
	private LevelSelectButton[] planetButtonScripts;

	[SerializeField]
	private AudioClip clickSound;

	[SerializeField]
	private AudioClip backSound;

	[SerializeField]
	private NewPlanetAvailablePopup newPlanetAvailablePopup;

	/// <summary>
	/// Values below 1 mean unknown; the CurrentPlanet getter then parses the planet from the scene
	/// name.
	/// </summary>
	private static int _currentPlanet;

	/// <summary>
	/// Values below 0 mean unknown; the CurrentLevel getter then parses the level from the scene
	/// name.
	/// </summary>
	private static int _currentLevel = -1;

	private GameObject[] screens;

	private GameObject currentScreen;

	//contains the level locks associated to each level (excluding the first one)
	private List<GameObject> levelLocks;

	//contains the level locks associated to each level (excluding the first one)
	private List<Button> levelLockButtons;

	private UnlockLevelPopup unlockPopupScript;
	#endregion

	#region property
	/// <summary>
	/// GetCurrentPlanet returns 0 outside a Level scene, so there every read parses the scene name
	/// again.
	/// </summary>
	public static int CurrentPlanet {
		get {
			if(_currentPlanet < 1) {
				_currentPlanet = GetCurrentPlanet();
			}
			return _currentPlanet;
		}
		set {
			_currentPlanet = value;
		}
	}

	public static int CurrentLevel {
		get {
			if(_currentLevel < 0) {
				_currentLevel = GetCurrentLevel();
			}
			return _currentLevel;
		}
		set {
			_currentLevel = value;
		}
	}
	#endregion

	#region public method
	// Use this for initialization
	void Start() {
		screens = new GameObject[]{planetSelectionScreen, levelSelectionScreen};

		//reset the position of panels
		foreach(GameObject screen in screens) {
			RectTransform screenPanel = screen.GetComponent<RectTransform>();
			screenPanel.localPosition = Vector3.zero;
		}
		// A known level means a return from gameplay, so the menu opens that planet's level screen
		// directly.
		if(CurrentLevel < 0) {
			ActivateScreen(planetSelectionScreen);
		} else {
			OnPlanetSelected(CurrentPlanet);
			UpdatePlanetsGrid();
		}
		Singleton<NetworkTime>.Instance.UpdateNetworkTime(false);

		Stamina.OnPremiumStatusChanged += OnPremiumStatusChanged;
	}

	void OnDestroy() {
		Stamina.OnPremiumStatusChanged -= OnPremiumStatusChanged;
	}

	/// <summary>
	/// The first click opens the popup for this button; a click while the popup is open confirms
	/// unlocking its target.
	/// </summary>
	public void OnUnlockButtonClicked(GameObject source) {
		if(unlockPopup.activeSelf) {
			UnlockLevelOrPlanet();
		} else {
			ShowUnlockPopup(source);
		}
	}

	void ShowUnlockPopup(GameObject source) {
		LevelSelectButton sourceButton = source.GetComponent<LevelSelectButton>();

		if(unlockPopupScript == null) {
			unlockPopupScript = unlockPopup.GetComponent<UnlockLevelPopup>();
		}
		int levelNum = sourceButton.LevelNum;
		// A negative LevelNum stands for a planet, and its absolute value indexes Planets; e.g. -2
		// targets Planets[2].
		if(levelNum < 0) {
			unlockPopupScript.target = World.Instance.Planets[Mathf.Abs(levelNum)];
		} else {
			// Setting CurrentLevel first makes World.GetCurrentLevel resolve the level of this
			// button.
			CurrentLevel = levelNum;
			unlockPopupScript.target = World.Instance.GetCurrentLevel();
		}
		unlockPopupScript.TargetPosition = source.transform.position;
		unlockPopup.SetActive(true);
	}

	void UnlockLevelOrPlanet() {

		if(unlockPopupScript.target == null || !unlockPopupScript.target.CanUnlock)
			return;

		// When Unlock returns false, the out-of-stamina popup opens in its coin mode.
		if(unlockPopupScript.target.Unlock()) {
			// This is an exact type comparison, so only Planet itself takes the planet branch.
			if(unlockPopupScript.target.GetType() == typeof(Planet)) {
				UpdatePlanetsGrid();
			} else {
				UpdateCurrentLevelLockStatus();
			}
		} else {
			outOfStaminaPopup.GetComponent<OutOfStaminaPopup>().SetUsage(OutOfStaminaPopup.PopupUsage.Coins);
			outOfStaminaPopup.SetActive(true);
		}
	}

	void UpdateLevelsGrid() {
		// Planets is indexed from 0, while CurrentPlanet counts from 1.
		Planet currentPlanet = World.Instance.Planets[CurrentPlanet - 1];

		currentPlanet.UpdateLevelsData();
		bool premiumUnlockShown = false;
		// Button i mirrors Levels[i], so levelButtonScripts needs at least Levels.Count entries.
		for(int i = 0; i < currentPlanet.Levels.Count; i++) {
			//allow unlocking if not premium
			levelButtonScripts[i].SetLocked(currentPlanet.Levels[i].IsLocked, currentPlanet.Levels[i].CanUnlock && !Stamina.IsPremiumMode);
			levelButtonScripts[i].ShowStars(currentPlanet.Levels[i].StarScore);

			//if premium mode is on finish first uncomplete level
			if(Stamina.IsPremiumMode && !premiumUnlockShown && currentPlanet.Levels[i].IsLocked) {
				premiumUnlockShown = true;
				if(currentPlanet.Levels[i - 1].StarScore != Level.StarScoreEnum.None) {
					currentPlanet.Levels[i].Unlock();
					levelButtonScripts[i].SetLocked(currentPlanet.Levels[i].IsLocked, false);
				}
			}
		}
	}

	public void UpdateCurrentLevelLockStatus() {
		Level currentLevel = World.Instance.GetCurrentLevel();
		// The current level's button sits at CurrentLevel - 1 and the next level's at
		// CurrentLevel; e.g. level 4 updates buttons 3 and 4.
		levelButtonScripts[CurrentLevel - 1].SetLocked(currentLevel.IsLocked, currentLevel.CanUnlock);

		if(!currentLevel.IsLocked) {
			Level nextLevel = World.Instance.GetNextLevel();
			if(nextLevel != null) {
				levelButtonScripts[CurrentLevel].SetLocked(nextLevel.IsLocked, nextLevel.CanUnlock);
			}
		}
	}

	public void UpdatePlanetsGrid() {

		// The second planet becomes unlockable once at least 3 levels of the first are completed,
		// and premium mode unlocks it outright. Its popup shows once, tracked by IsPopupShown.
		if(World.Instance.Planets[1].IsLocked && World.Instance.Planets[0].GetNumberOfLevelsCompleted() >= 3) {
			World.Instance.Planets[1].CanUnlock = true;
			//unlock planet in premium mode
			if(Stamina.IsPremiumMode) {
				World.Instance.Planets[1].Unlock();
			} 
			if(!World.Instance.Planets[1].IsPopupShown) {
				newPlanetAvailablePopup.Show(NewPlanetAvailablePopup.PlanetEnum.Desert);
				World.Instance.Planets[1].IsPopupShown = true;
			}
		}

		// Same chain one step on: the third planet opens after 3 completed levels on the second.
		if(World.Instance.Planets[2].IsLocked && World.Instance.Planets[1].GetNumberOfLevelsCompleted() >= 3) {
			World.Instance.Planets[2].CanUnlock = true;
			//unlock planet in premium mode
			if(Stamina.IsPremiumMode) {
				World.Instance.Planets[2].Unlock();
			}
			if(!World.Instance.Planets[2].IsPopupShown) {
				newPlanetAvailablePopup.Show(NewPlanetAvailablePopup.PlanetEnum.Swamp);
				World.Instance.Planets[2].IsPopupShown = true;
			}
		}
		// Only the buttons for the second and third planets get lock states here.
		planetButtonScripts[1].SetLocked(World.Instance.Planets[1].IsLocked, World.Instance.Planets[1].CanUnlock);
		planetButtonScripts[2].SetLocked(World.Instance.Planets[2].IsLocked, World.Instance.Planets[2].CanUnlock);
	}
 
	private int GetScreenIndex(GameObject screen) {
		for(int i = 0; i < screens.Length; i++) {
			if(screens[i] == screen) {
				return i;
			}
		}
		// -1 means the screen is not one of the managed screens.
		return -1;
	}

	public void ShowPopup(GameObject popup) {
		popup.SetActive(true);
	}

	public void ActivateScreen(GameObject activatedScreen) {
		foreach(GameObject screen in screens) {
			if(screen != activatedScreen && screen.activeSelf) {
				screen.SetActive(false);
			}
		}
		activatedScreen.SetActive(true);
		// currentScreen is read by OnBackButtonClicked and OnPremiumStatusChanged.
		currentScreen = activatedScreen;
		//fix for not updating the planetgrid when unlocking the new planet
		if(currentScreen == planetSelectionScreen) {
			UpdatePlanetsGrid();
		}
	}

	public void OnPlanetSelected(int index) {
		//show tutorial only for the first planet
		tutorialButton.SetActive(index == 1);

		// index counts from 1; planetImages[i] is shown only when i + 1 equals index.
		CurrentPlanet = index;
		for(int i = 0; i < planetImages.Length; i++) {
			planetImages[i].SetActive((i + 1) == index);
		}

		UpdateLevelsGrid();

		ActivateScreen(levelSelectionScreen);
	}

	public void OnLevelButtonClicked(int level) {
		CurrentLevel = level;
		// Level 0 skips the details popup and starts at once.
		if(level == 0) {
			OnPlayButtonClicked();
		} else {
			levelDetailsPopup.SetActive(true);
			AudioManager.Instance.SoundSource.PlayOneShot(clickSound);
		}
	}

	public void OnPlayButtonClicked() {
		levelDetailsPopup.SetActive(false);
		//failsafe
		if(Stamina.Value <= 0 && (CurrentPlanet != 1 || CurrentLevel != 0)) {
			outOfStaminaPopup.GetComponent<OutOfStaminaPopup>().SetUsage(OutOfStaminaPopup.PopupUsage.Stamina);
			outOfStaminaPopup.SetActive(true);
			return;
		}

		string levelIdSuffix = (CurrentPlanet > 1) ? CurrentPlanet.ToString() : string.Empty;

		if(CurrentPlanet != 1 || CurrentLevel != 0) {
			Stamina.UseStamina(1);
			// The item id is the planet followed by the level padded to two digits; e.g. planet 2
			// level 5 gives "205".
			GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "CurrencyStamina", 1, "play", string.Format("{0}{1:D2}", CurrentPlanet, CurrentLevel));
		}

		AudioManager.Instance.SoundSource.PlayOneShot(clickSound);
		Application.LoadLevel("LoadingScreen");
	}

	public void OnBackButtonClicked() {
		int screenIndex = GetScreenIndex(currentScreen);
		// Index 0 is the planet screen, which has no screen behind it; otherwise the back button
		// steps one screen back.
		if(screenIndex == 0) {
			return;
		}
		ActivateScreen(screens[screenIndex - 1]);
		AudioManager.Instance.SoundSource.PlayOneShot(backSound);
	}
	#endregion

	#region private method
	//could be done better
	private static int GetCurrentPlanet() {
		//format LevelXY
		if(!Application.loadedLevelName.StartsWith("Level")) {
			// Outside a scene named "Level..." the planet is 0, which the getter treats as
			// unknown.
			return 0;
		}
		string levelId = Application.loadedLevelName.Substring(5, Application.loadedLevelName.Length - 5);
		// One digit, or two digits starting with '1', belong to the first planet: "Level7" and
		// "Level10" give 1, "Level23" gives 2.
		if(levelId.Length == 1 || (levelId.Length == 2 && levelId[0] == '1')) {
			return 1;
		}
		return int.Parse(levelId.Substring(0, 1));
	}

	private static int GetCurrentLevel() {
		//format LevelXY
		if(!Application.loadedLevelName.StartsWith("Level")) {
			return -1;
		}
		string levelId = Application.loadedLevelName.Substring(5, Application.loadedLevelName.Length - 5);
		if(levelId.Length == 1 || (levelId.Length == 2 && levelId[0] == '1')) {
			// "Level7" gives 7 and "Level10" gives 10; otherwise the digits after the planet digit
			// are used, so "Level23" gives 3 and "Level311" gives 11.
			return int.Parse(levelId);
		}
		return int.Parse(levelId.Substring(1, levelId.Length - 1));
	}

	public static void SetNextLevel() {
		// After level 9 both values reset to -1, so the next reads parse them again from the scene
		// name.
		if(CurrentLevel == 9) {
			CurrentPlanet = -1;
			CurrentLevel = -1;
		} else if(CurrentLevel == 11) {
			if(CurrentPlanet < 3) {
				CurrentPlanet++;
			}
			CurrentLevel = 1;
		} else {
			CurrentLevel++;
		}
	}
	#endregion

	public void OpenStore(int pageIndex = 0) {
		StoreScreen.ShowStoreScreen(pageIndex);
	}

	/// <summary>
	/// Refreshes the grid on the visible screen so premium unlocks show at once.
	/// </summary>
	void OnPremiumStatusChanged() {
		//fix for not updating the planetgrid when unlocking the new planet
		if(currentScreen == planetSelectionScreen) {
			UpdatePlanetsGrid();
		} else {
			UpdateLevelsGrid();
		}
	}
}
