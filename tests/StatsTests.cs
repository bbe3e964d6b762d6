// Issue 4 / J16: what the player collects is counted by Stats, and the level's end saves the score,
// time and star flags, banks the coins and goes back to the level grid.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays level scenes through the InLevel and Scenes helpers and checks what the level end writes
/// into World and the store balances: score, time, collection flags, star flags and solar coins.
/// KeyAndCage adds a key pickup and a cage holding an animator named "friend" to the level. The
/// first test also times the fade back to the level grid. The boss test compares two runs that
/// differ only in the swipe before the enemy's hit.
/// </summary>
public class StatsTests
{
	static void KeyAndCage(LevelScene level)
	{
		Scenes.Add<CollectibleTrigger>(Scenes.Go("Key", null, typeof(BoxCollider2D)), "Type", Collectible.CollectibleType.Key);
		GameObject cage = Scenes.Go("Cage", null, typeof(BoxCollider2D), typeof(Animator), typeof(CageTrigger));
		// The friend's Animator starts disabled, so finding it enabled later shows that the cage
		// was opened.
		Scenes.Go("friend", cage.transform, typeof(Animator)).GetComponent<Animator>().enabled = false;
	}

	static bool Lit(string icon) { return GameObject.Find(icon).GetComponent<Image>().enabled; }

	[Fact]
	public void LevelEndSavesScoreTimeStarsBanksCoinsAndLoadsTheGridAfterTheFade()
	{
		InLevel.Load(extra: KeyAndCage, items: Collectible.CollectibleType.SolarCoin);
		// Touching the cage without the key lights nothing. With the key, the rescuee icon lights
		// and the key icon goes out.
		Scenes.PlayerTouches("Cage");
		Assert.False(Lit("RescueeImage"));
		Scenes.PlayerTouches("Key");
		Assert.True(Lit("KeyImage"));
		Scenes.PlayerTouches("Cage");
		Assert.True(Lit("RescueeImage"));
		Assert.False(Lit("KeyImage"));
		Assert.True(GameObject.Find("friend").GetComponent<Animator>().enabled);
		Scenes.PlayerTouches("SolarCoin");
		Host.RunSeconds(45.5f);
		Scenes.PlayerTouches("LevelEnd");

		World.Instance.ResetWorld();
		Level saved = World.Instance.GetCurrentLevel();
		Assert.Equal(10 + 100, saved.Score);
		Assert.Equal(45, saved.Time);
		Assert.Equal(Collectible.CollectiblesCollected.Rescuee, saved.Collection);
		Assert.Equal(Level.StarScoreEnum.LevelPassed | Level.StarScoreEnum.TimeBeaten, saved.StarScore);
		Assert.Equal(1, StoreGoods.SolarCoins.GetBalance());
		// At 0.9 s after the end the level scene is still loaded, and by 1.1 s the grid has been
		// loaded.
		Host.RunSeconds(0.9f);
		Assert.Equal("Level1", Application.loadedLevelName);
		Host.RunSeconds(0.2f);
		Assert.Equal("PlanetSelection3D", Application.loadedLevelName);

		// A second, faster run that collects nothing keeps the better score of 110, replaces the
		// time 45 with 30 and banks no more coins.
		Host.LoadScene("Level1");
		Host.RunSeconds(30.5f);
		Scenes.PlayerTouches("LevelEnd");
		Assert.Equal(110, World.Instance.GetCurrentLevel().Score);
		Assert.Equal(30, World.Instance.GetCurrentLevel().Time);
		Assert.Equal(1, StoreGoods.SolarCoins.GetBalance());
	}

	[Fact]
	public void BossLevelEarnsTheThirdStarOnlyUnharmed()
	{
		InLevel.Load("Boss1", 11);
		InLevel.Swipe(new Vector2(0f, 50f));
		// After the upward swipe the enemy's hit counts as harm, so the collection stays None.
		InLevel.Hit(InLevel.Enemy(1f));
		Scenes.PlayerTouches("LevelEnd");
		Assert.Equal(Collectible.CollectiblesCollected.None, World.Instance.GetCurrentLevel().Collection);

		// A hit the ice shield takes is no damage.
		Host.LoadScene("Boss1");
		Host.Frame();
		// This run differs from the first only in the downward swipe, so the All collection and
		// the third star come from that swipe.
		InLevel.Swipe(new Vector2(0f, -50f));
		InLevel.Hit(InLevel.Enemy(1f));
		Scenes.PlayerTouches("LevelEnd");
		Assert.Equal(Collectible.CollectiblesCollected.All, World.Instance.GetCurrentLevel().Collection);
		Assert.True(World.Instance.GetCurrentLevel().StarScore.HasFlag(Level.StarScoreEnum.AllCollected));
	}
}
