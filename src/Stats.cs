/*
 * Tallies collected items by type during a level, notes whether the player was harmed (via the
 * PlayerDamageRegistration on the same object), and at the end turns the tallies into score, star
 * flags and coin grants. PrintScore reads the tallies, Timer and LevelSelection, saves through
 * World, logs analytics, then fades out and loads the planet selection scene.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Counts what the player collects during a level. PrintScore ends the level: it saves the score,
/// time and collection flags, banks the coins and goes back to the level grid.
/// </summary>
public class Stats : MonoBehaviour {

	public delegate void ItemCollected(Collectible item);

	public event ItemCollected OnItemCollected;

	private Dictionary<Collectible.CollectibleType, int> items = new Dictionary<Collectible.CollectibleType, int>();
	private PlayerDamageRegistration damageReg;
	private bool wasDamaged = false;

	void Awake() {
		damageReg = GetComponent<PlayerDamageRegistration>();
		// The same object must carry a PlayerDamageRegistration, or Awake throws; OnDestroy
		// unsubscribes.
		damageReg.OnPlayerDamaged += OnPlayerDamaged;
	}

	void OnDestroy() {
		damageReg.OnPlayerDamaged -= OnPlayerDamaged;
	}

	void OnPlayerDamaged() {
		wasDamaged = true;
	}

	public void AddCollectible(Collectible item, int amount) {
		// An unseen type counts as 0, so adding 3 stores 3 and a later 2 makes 5; listeners hear
		// of it after the count changes.
		items[item.Type] = Count(item.Type) + amount;

		if (OnItemCollected != null)
			OnItemCollected(item);
	}

	public void RemoveCollectible(Collectible.CollectibleType type) {
		// Counts never drop below zero, and a type never added stays absent.
		if (Count(type) > 0)
			items[type]--;
	}

	public bool HasKey() {
		return Count(Collectible.CollectibleType.Key) > 0;
	}

	public void PrintScore() {
		int score = 0;
		// Each type adds its unit value times its count, e.g. 3 items worth 10 give 30.
		foreach (KeyValuePair<Collectible.CollectibleType, int> pair in items)
			score += new Collectible(pair.Key).Value * pair.Value;

		// Cast drops the fraction: 75.9 s is saved as 75.
		int time = (int)Timer.Instance.ElapsedTime.TotalSeconds;

		// The boss level's third star is for finishing unharmed; other levels earn it with the
		// rescuee, the treasure and the fauna.
		Collectible.CollectiblesCollected collected = Collectible.CollectiblesCollected.None;
		if (LevelSelection.CurrentLevel == 11) {
			if (!wasDamaged)
				collected = Collectible.CollectiblesCollected.All;
		} else {
			if (Count(Collectible.CollectibleType.Rescuee) > 0)
				collected |= Collectible.CollectiblesCollected.Rescuee;
			if (Count(Collectible.CollectibleType.Treasure) > 0)
				collected |= Collectible.CollectiblesCollected.Treasure;
			if (Count(Collectible.CollectibleType.Fauna) > 0)
				collected |= Collectible.CollectiblesCollected.Fauna;
		}

		World.Instance.GetCurrentLevel().SetScore(score, time, collected);

		StoreGoods.SolarCoins.Give(Count(Collectible.CollectibleType.SolarCoin));
		StoreGoods.StarCoins.Give(Count(Collectible.CollectibleType.StarCoin));

		GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, LevelSelection.CurrentPlanet.ToString(), LevelSelection.CurrentLevel.ToString(), score);

		Debug.Log(string.Format("Level {0}-{1} score: {2}, time: {3} s, collected: {4}", LevelSelection.CurrentPlanet, LevelSelection.CurrentLevel, score, time, collected));

		// The scene loads when the one-second fade ends, with no delay before it.
		CameraFade.StartAlphaFade(Color.black, false, 1, 0f, delegate { Application.LoadLevel("PlanetSelection3D"); });
	}

	private int Count(Collectible.CollectibleType type) {
		int count;
		// TryGetValue leaves count at 0 for an absent type.
		items.TryGetValue(type, out count);
		return count;
	}
}
