// Progress kept and restored (J13): what a run saves is read back by a new start of the app on the
// same device (a fresh engine and game, the saved prefs kept).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks that saved progress outlives a simulated app start. Restart copies the engine's private
/// static "prefs" dictionary by reflection and calls Fresh.Game, which wipes the engine and the
/// game statics. It then writes the copied entries back, so only values that reached PlayerPrefs
/// carry over. The reset test presses a touch zone bound to the ResetProgress button before
/// restarting, so the entries it deleted are gone from the copy.
/// </summary>
public class ProgressTests
{
	static void Restart()
	{
		// The copy has to be taken before Fresh.Game, because that call empties PlayerPrefs.
		var prefs = (Dictionary<string, object>)typeof(PlayerPrefs).GetField("prefs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var saved = new Dictionary<string, object>(prefs);
		Fresh.Game();
		foreach (KeyValuePair<string, object> pref in saved)
			prefs[pref.Key] = pref.Value;
	}

	[Fact]
	public void BestScoreAndTimeItemsPlanetStateAndPremiumSurviveARestart()
	{
		Fresh.Game();
		Level level1 = World.Instance.Planets[0].Levels[0];
		level1.SetScore(500, 70, Collectible.CollectiblesCollected.Rescuee);
		level1.SetScore(300, 90, Collectible.CollectiblesCollected.Fauna); // a worse run, other items
		Planet desert = World.Instance.Planets[1];
		desert.CanUnlock = true;
		desert.IsPopupShown = true;
		Stamina.IsPremiumMode = true;

		Restart();
		// Fetched again after Restart, since the old reference came from the world as it was
		// before the reset.
		level1 = World.Instance.Planets[0].Levels[0];
		Assert.Equal(500, level1.Score);
		Assert.Equal(70, level1.Time);
		// Score 500 and time 70 both come from the first run and are kept as the best, while the
		// collection is the OR of both runs' item flags.
		Assert.Equal(Collectible.CollectiblesCollected.Rescuee | Collectible.CollectiblesCollected.Fauna, level1.Collection);
		desert = World.Instance.Planets[1];
		Assert.True(desert.IsLocked);
		Assert.True(desert.CanUnlock);
		Assert.True(desert.IsPopupShown);
		// Planet 2 was never touched, so its locked, not-unlockable state shows that the desert's
		// flags are not defaults.
		Assert.True(World.Instance.Planets[2].IsLocked && !World.Instance.Planets[2].CanUnlock);
		Assert.True(Stamina.IsPremiumMode);
	}

	[Fact]
	public void TheResetProgressButtonDeletesWhatWasSaved()
	{
		Fresh.Game();
		World.Instance.Planets[0].Levels[0].SetScore(500, 90, Collectible.CollectiblesCollected.All);
		Stamina.IsPremiumMode = true;
		TouchZone zone = new TouchZone { name = "RESET", buttonName = "ResetProgress" };
		Scenes.Go("Reset", null, typeof(TouchController), typeof(ResetProgress)).GetComponent<TouchController>().touchZones = new[] { zone };
		// The first frame starts the components before the press, and the second frame handles it.
		Host.Frame();
		zone.Press();
		Host.Frame();

		Restart();
		Assert.Equal(0, World.Instance.Planets[0].Levels[0].Score);
		Assert.False(Stamina.IsPremiumMode);
	}
}
