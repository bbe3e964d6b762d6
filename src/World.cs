/*
 * Lazily created singleton that holds three planets numbered 1 to 3. It looks up levels from the
 * one-based planet and level numbers in LevelSelection. ResetWorld replaces the instance with a
 * fresh one.
 */
using UnityEngine;

public class World
{
	static World _instance;
	public Planet[] Planets = new Planet[3];

	public World()
	{
		for (int i=0; i < Planets.Length; i++) {
			Planets[i] = new Planet(i+1);
		}
	}

	public static World Instance
	{
		get {
			if (_instance == null) {
				_instance = new World();
			}
			return _instance;
		}
	}

	public void ResetWorld() {
		_instance = new World();
	}

	public Level GetCurrentLevel() {
		if (LevelSelection.CurrentPlanet < 1 || LevelSelection.CurrentLevel < 1)
			return null;
		// One-based selection maps to zero-based arrays, e.g. planet 2, level 3 gives
		// Planets[1].Levels[2].
		return Planets[LevelSelection.CurrentPlanet-1].Levels[LevelSelection.CurrentLevel-1];
	}
	public Level GetNextLevel() {
		if ( LevelSelection.CurrentPlanet < 1 || LevelSelection.CurrentPlanet > Planets.Length
			|| LevelSelection.CurrentLevel < 1 || LevelSelection.CurrentLevel > 10 )
			return null;

		// Indexing with the one-based CurrentLevel gives the following level, e.g. level 3 returns
		// Levels[3], which is level 4.
		return Planets[LevelSelection.CurrentPlanet-1].Levels[LevelSelection.CurrentLevel];
	}
}
