/*
 * Holds one level's progress, namely its best score, best time, collected items and locked state,
 * along with its unlock price, target time and the developers' best time from per-planet tables.
 * Progress is stored in key-value storage as "score|time|collection" under a key built from the
 * planet and a two-digit level number. LoadData reads it back, while SetScore and Unlock write it.
 * Star flags are computed on each read from the time and the collection.
 */
using System;
using System.Linq;

using Soomla;
using Soomla.Store;
using SoM;

public class Level : ILockable
{
    #region Subclasses and delegates
    public delegate void LevelUnlocked(int planetNum, int levelNum);
    /// <summary>
    /// The flags combine: a level passed within target time with all items collected scores
    /// LevelPassed|TimeBeaten|AllCollected = 7.
    /// </summary>
    [Flags]
    public enum StarScoreEnum
    {
        None = 0,
        LevelPassed = 1 << 0,
        TimeBeaten = 1 << 1,
        AllCollected = 1 << 2,
        DevsBeaten = 1 << 3
    }
    #endregion

    private const char separator = '|';
    private int _planet = 1;
    private int _levelNum = 1;
    private int _unlockPrice = 0;
    private int _score = 0;
    private int _time = 0;
    private bool _isLocked = true;
    private int _targetTime = int.MaxValue;
    private int twoStarTarget = int.MaxValue;
    private int threeStarsTarget = int.MaxValue;

    /// <summary>
    /// Rows are planets and columns are levels, indexed by planet-1 and level-1, so only planets
    /// 1–3 and levels 1–11 fit; other numbers throw in the constructor.
    /// </summary>
    private static int[,] unlockCosts = new int[,]
    {
        { 0, 30, 45, 60, 75, 90, 105, 125, 140, 160, 0 },
        { 45, 55, 70, 90, 105, 125, 140, 160, 175, 195, 0 },
        { 55, 65, 80, 105, 125, 150, 170, 195, 215, 235, 0 }
    };

    private static int[,] targetTimes = new int[,]
    {
        { 80, 90, 100, 120, 70, 75, 60, 60, 50, 120, 80 },
        { 90, 100, 110, 90, 120, 100, 95, 100, 120, 130, 75 },
        { 120, 140, 140, 150, 100, 120, 110, 90, 70, 100, 100 }
    };

    /// <summary>
    /// This table has the same layout; a recorded time at or under its entry earns DevsBeaten.
    /// </summary>
    private static int[,] devsBestTimes = new int[,]
    {
        { 37, 52, 60, 93, 44, 54, 40, 36, 24, 86, 68 },
        { 38, 58, 53, 54, 79, 59, 64, 74, 101, 110, 46 },
        { 54, 69, 100, 114, 62, 65, 73, 70, 60, 77, 75 }
    };

    public Collectible.CollectiblesCollected Collection;

    public static event LevelUnlocked OnLevelUnlocked;

    public Level(int planet, int level)
    {
        this._planet = planet;
        this._levelNum = level;
        _targetTime = targetTimes[planet-1, level-1];
        _unlockPrice = unlockCosts[planet-1, level-1];

        // Only level 1 of each planet starts unlocked; other levels need Unlock or saved data.
        if (level == 1)
            _isLocked = false;
    }
#region PublicStaticVariables
    public int Planet
    {
        get { return this._planet; }
    }

    public int LevelNum
    {
        get { return this._levelNum; }
    }

    public int UnlockPrice
    {
        get { return _unlockPrice; }
    }

    public int Score
    {
        get { return _score; }
    }

    public int Time
    {
        get { return _time; }
    }

    public bool IsLocked
    {
        get { return _isLocked; }
    }

    public bool CanUnlock { get; set; }

    public int TargetTime
    {
        get { return _targetTime; }
    }

    public int DevsBestTime
    {
        get
        {
            // Because DevsBeaten also requires Time > 0, returning 0 here means the flag can never
            // be earned.
            if (_planet < 1 || _levelNum < 1) return 0;
            return devsBestTimes[_planet - 1, _levelNum - 1];
        }
    }

    public string Name
    {
        get { return "Level " + LevelNum; }
    }

    public StarScoreEnum StarScore
    {
        get
        {
            // A Time of 0 means no finish is recorded. For example, Time 65 with target 80 and
            // developers' best 44 gives LevelPassed|TimeBeaten.
            StarScoreEnum score = (Time > 0 ? StarScoreEnum.LevelPassed : StarScoreEnum.None);
            score |= ((0 < Time && Time <= TargetTime) ? StarScoreEnum.TimeBeaten : StarScoreEnum.None);
            score |= (Collection == Collectible.CollectiblesCollected.All ? StarScoreEnum.AllCollected : StarScoreEnum.None);
            score |= ((0 < Time && Time <= DevsBestTime) ? StarScoreEnum.DevsBeaten : StarScoreEnum.None);
            return score;
        }
    }
#endregion
    
    /// <summary>
    /// Keeps the highest score and the lowest time, and ORs in the new items so the collection only
    /// grows. It saves (which is skipped while locked) and always returns true.
    /// </summary>
    public bool SetScore(int score, int time, Collectible.CollectiblesCollected collectibles)
    {
        if (score > _score)
        {
            _score = score;
            
        }
        // A stored time of 0 means nothing is recorded yet, so the first finish always replaces
        // it.
        if (time < _time || _time == 0)
        {
            _time = time;
        }
        Collection |= collectibles;

        SaveData();
        return true;
    }
    #region SaveSystem

    /// <summary>
    /// Load stored scores for level and store in Level-object 
    /// </summary>
    public void LoadData()
    {
        // For example, planet 2, level 7 gives the key "Level207".
        string key = "Level" + this.Planet + LevelNum.ToString("D2");
        string cell = KeyValueStorage.GetValue(key);

        if (string.IsNullOrEmpty(cell))
            return;

        string[] values = cell.Split(new []{ separator });
        if (values.Length < 2)
            return;

        int scoreParsed, timeParsed;
        if (!int.TryParse(values[0], out scoreParsed) || !int.TryParse(values[1], out timeParsed))
            return;

        // Any parseable entry marks the level unlocked, because SaveData writes only unlocked
        // levels.
        this._isLocked = false;
        this._score = scoreParsed;
        this._time = timeParsed;

        // Entries with only two fields leave Collection as it was.
        if (values.Length < 3)
            return;

        int collectionParsed;
        if (int.TryParse(values[2], out collectionParsed))
            this.Collection = (Collectible.CollectiblesCollected)collectionParsed;
    }

    /// <summary>
    /// Store scores in Level-object in key-value storage
    /// </summary>
    public void SaveData()
    {
        if (this.IsLocked)
            return;

        string key = "Level" + this.Planet + LevelNum.ToString("D2");
        // For example, score 1200, time 65 and collection 3 are stored as "1200|65|3".
        string value = this.Score + separator.ToString()
                     + this.Time + separator.ToString()
                     + ((int)this.Collection).ToString();
        KeyValueStorage.SetValue(key, value);
    }
    #endregion

    /// <summary>
    /// Unlocks level if credits are sufficient 
    /// </summary>
    /// <returns>True if unlocked or false if credits are insufficient</returns>
    public bool Unlock()
    {
        // In premium mode both the CanUnlock check and the balance check are skipped.
        if (!CanUnlock || StoreGoods.SolarCoins.GetBalance() < this.UnlockPrice)
        {
            if (!Stamina.IsPremiumMode)
                return false;
        }

        // Premium mode unlocks without spending coins and without sending the analytics event.
        if (!Stamina.IsPremiumMode)
        {
             StoreGoods.SolarCoins.Take(this.UnlockPrice);
            
             // Records the price as a currency sink, with the planet and two-digit level as the
             // item id, for example "207".
             GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink,
                                            "CurrencySolarcoin",
                                            this.UnlockPrice,
                                            "unlock",
                                            string.Format("{0}{1:D2}", this.Planet, LevelNum));
        }

        this._isLocked = false;
        // Saving right after unlocking makes LoadData restore the unlocked state later;
        // subscribers are then told which level opened.
        this.SaveData();
        if (OnLevelUnlocked != null)
        {
            OnLevelUnlocked.Invoke(this.Planet, this.LevelNum);
        }
        return true;
    }
}
