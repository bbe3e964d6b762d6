/*
 * Holds one planet's lock state and its 11 levels. The lock state moves from Locked to Unlockable,
 * then to UnlockablePopupShown, then to Open. The levels are built and loaded lazily, the first
 * time Levels or UpdateLevelsData is used. Each planet subscribes to the static
 * Level.OnLevelUnlocked and reacts only to its own levels. Unlocking costs UnlockPrice solar
 * coins, except in premium mode, where it is free and skips the checks.
 */
using Soomla;
using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// Planet 1 is always open. Other planets read the key "NewPlanet" plus the number, e.g.
/// "NewPlanet2", where the saved integer is their PlanetLockedState.
/// </summary>
public class Planet : SoM.ILockable
{
	public const string keyPrefix = "NewPlanet";
	private const int MAX_LEVELS = 11;
	private SoM.PlanetLockedState lockedState;

	private bool _dataInitialized = false;
	private bool _dataUpdated = false;

	private List<Level> _levels = new List<Level>(MAX_LEVELS);
	private int _planetNum = 1;
	private int _unlockPrice = 200;

	public Planet(int planetNum)
	{
		_planetNum = planetNum;
		// Planet 1 skips storage entirely. For others, a missing or non-numeric saved value leaves
		// lockedState at its enum default.
		if (PlanetNum == 1)
			lockedState = SoM.PlanetLockedState.Open;
		else
			GetData ();
	}

	#region Getters/Setters
	public int PlanetNum { get { return _planetNum; } }

	public int UnlockPrice { get { return _unlockPrice; } }

	public bool IsLocked {
		get {
			return lockedState != SoM.PlanetLockedState.Open;
		}
	}

	private void InitializeLevels() 
	{
		for (int i = 0; i < MAX_LEVELS; i++)
			_levels.Add(new Level(PlanetNum, i+1));

		Level.OnLevelUnlocked += OnLevelUnlocked;
		_dataInitialized = true;
	}

	public void UpdateLevelsData()
	{
		// Runs only once per instance; later calls return immediately.
		if (_dataUpdated)
		    return;
		
		if (!_dataInitialized)
			InitializeLevels();
		
		// Loads level data in order and stops at the first locked level, marking it unlockable.
		// Levels after it are not loaded here.
		for (int i = 0; i < Levels.Count; i++)
		{
			_levels[i].LoadData();
			if (_levels[i].IsLocked) 
			{
				_levels[i].CanUnlock = true;
				break;
			}
		}

		_dataUpdated = true;
	}

	~Planet()
	{
		Level.OnLevelUnlocked -= OnLevelUnlocked;
	}

    public bool DataInitialized { get { return _dataInitialized; } }
    public bool DataUpdated { get { return _dataUpdated; } }
    public string Name { get { return "Planet " + PlanetNum; } }

	public bool CanUnlock 
	{
		get { return lockedState == SoM.PlanetLockedState.Unlockable || lockedState == SoM.PlanetLockedState.UnlockablePopupShown; }
		// Setting true while the popup has already been shown keeps that state, so the popup is
		// not offered again.
		set { if (value && lockedState == SoM.PlanetLockedState.UnlockablePopupShown)
			return;
		 
			lockedState = value ? SoM.PlanetLockedState.Unlockable : SoM.PlanetLockedState.Locked;
			SaveData();
		}
	}

	public bool IsPopupShown 
	{ 
		get { return (lockedState == SoM.PlanetLockedState.UnlockablePopupShown); } 
		set { 
			if (value == true && lockedState == SoM.PlanetLockedState.Unlockable) {
				lockedState = SoM.PlanetLockedState.UnlockablePopupShown;
				SaveData();
			}
		}
	}

    public List<Level> Levels 
    { 
		// Touching Levels before initialisation triggers the full build and load. Inside
		// UpdateLevelsData, the flag is already set by then, so this does not recurse.
		get { if (!_dataInitialized) 
			      UpdateLevelsData(); 
			
			  return _levels;
		}
    }
    #endregion
	
	#region DataManagement
	private void GetData()
	{
		string key = keyPrefix + PlanetNum;
		string value = KeyValueStorage.GetValue(key);

		if (string.IsNullOrEmpty (value))
			return;
		
		int intValue;
		if (!int.TryParse (value, out intValue))
			return;

		lockedState = (SoM.PlanetLockedState)intValue;
	}

	private void SaveData()
	{
		// A state of plain Locked is never written, so storage only ever moves the planet towards
		// Open.
		if (IsLocked && !CanUnlock)
			return;

		string key = keyPrefix + PlanetNum;
		string value = ((int)lockedState).ToString();
		KeyValueStorage.SetValue(key, value);
	}
	#endregion
	
	#region Private functions
	public bool Unlock()
	{

		if (!CanUnlock || StoreGoods.SolarCoins.GetBalance() < UnlockPrice) 
		{
			// Premium mode goes on past both the unlockable check and the balance check.
			if (!Stamina.IsPremiumMode)
				return false;
		}
		
		if (!Stamina.IsPremiumMode)
		{
			StoreGoods.SolarCoins.Take(UnlockPrice);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "CurrencySolarcoin", UnlockPrice, "unlock", PlanetNum.ToString());
		}

		lockedState = SoM.PlanetLockedState.Open;
		SaveData();
		return true;
	}

	public int GetNumberOfLevelsCompleted()
	{
		int result = 0;
		foreach (var level in Levels)
		    if (level.StarScore > 0)
				result++;

		return result;
	}

	private void OnLevelUnlocked(int planetNum, int levelNum)
	{
		// levelNum is 1-based while the list is 0-based, so Levels[levelNum] is the next level:
		// unlocking level 3 marks level 4, at index 3, unlockable. The upper bound keeps that
		// index inside the 11 entries.
		if (planetNum != PlanetNum || levelNum < 1 || levelNum > Levels.Count-1)
			return;

		Levels[levelNum].CanUnlock = true;
	}
	#endregion
}
