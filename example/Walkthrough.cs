// Example host: plays the engine's part for one walk-through of the game, from the main menu through
// the tutorial and level 1 back to the level grid, sending the taps and contacts a player would cause.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Scenes holds scene names in load order; the numbers are read once the walk-through is back on
/// the level grid.
/// </summary>
public class WalkthroughResult
{
	public List<string> Scenes = new List<string>();
	public int Stamina, SolarCoins, Score, Time;
	public Level.StarScoreEnum Stars;
}

public static class Walkthrough
{
	/// <summary>
	/// Clears the host, the world and the static selection and stamina state so each run starts
	/// alike; CurrentLevel -1 means no level has been picked.
	/// </summary>
	public static void FreshGame()
	{
		Host.Reset();
		World.Instance.ResetWorld();
		LevelSelection.CurrentPlanet = 0;
		LevelSelection.CurrentLevel = -1;
		Stamina.IsPremiumMode = false;
	}

	public static WalkthroughResult Run(TextWriter output)
	{
		WalkthroughResult result = new WalkthroughResult();
		TimeServer timeServer = new TimeServer();
		// The time server serves the whole walk-through, and the finally stops it even when a step
		// throws.
		try {
			FreshGame();
			NetworkTime.ServerUrl = timeServer.Start();
			Scenes.RegisterAll();

			void Report()
			{
				// result.Scenes.Count marks how much of the log has been copied already, so each
				// scene is added and printed once.
				for (int n = result.Scenes.Count; n < Host.SceneLog.Count; n++) {
					result.Scenes.Add(Host.SceneLog[n]);
					output.WriteLine("Scene loaded: " + Host.SceneLog[n]);
				}
			}
			void Frames(float seconds)
			{
				// Sixty frames per simulated second, rounded: 0.5 s is 30 frames and 1/60 s is
				// one.
				for (int i = 0; i < Mathf.RoundToInt(seconds * 60f); i++) {
					Host.Frame();
					Report();
				}
			}
			void Tap(string button)
			{
				output.WriteLine("  tap " + button);
				Scenes.Tap(button);
			}
			void Touch(string trigger)
			{
				output.WriteLine("  the player touches " + trigger);
				Scenes.PlayerTouches(trigger);
			}
			void Until(string scene)
			{
				// Steps one frame at a time, up to 1200 frames (20 s), checking only the last
				// scene loaded; a scene not reached throws with the current scene's name.
				for (int i = 0; i < 20 * 60 && result.Scenes[result.Scenes.Count - 1] != scene; i++)
					Frames(1f / 60f);
				if (result.Scenes[result.Scenes.Count - 1] != scene)
					throw new InvalidOperationException("the walk-through did not reach " + scene + " (at " + Application.loadedLevelName + ")");
			}

			Host.LoadScene("MainMenu");
			// Reporting right after the load fills result.Scenes, whose last entry Until reads.
			Report();
			Frames(0.5f);
			Tap("PlayButton");
			Until("Level0");
			Frames(3f);
			Touch("LevelEnd");
			Until("TutorialCutscene");
			// The cutscene comes first, then the level grid.
			Until("PlanetSelection3D");
			Frames(1f);
			Tap("LevelButton1");
			Frames(0.5f);
			Tap("PlayButton");
			Until("Level1");
			Frames(20f);
			Touch("SolarCoin");
			Frames(20f);
			Touch("LevelEnd");
			Until("PlanetSelection3D");
			Frames(1f);

			Level level1 = World.Instance.Planets[0].Levels[0];
			result.Stamina = Stamina.Value;
			result.SolarCoins = StoreGoods.SolarCoins.GetBalance();
			result.Score = level1.Score;
			result.Time = level1.Time;
			result.Stars = level1.StarScore;
			output.WriteLine("Stamina: " + result.Stamina + " / " + Stamina.MaxStamina);
			output.WriteLine("Solar coins: " + result.SolarCoins);
			output.WriteLine("Level 1: score " + result.Score + ", time " + result.Time + " s, stars " + result.Stars);
			return result;
		} finally {
			timeServer.Stop();
		}
	}
}
