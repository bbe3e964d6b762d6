using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the object "HighScores" and is kept across scenes; a second copy brought by a scene load
/// removes itself. The entries are kept, best score first, in PlayerPrefs.
/// </summary>
public class HighScores : MonoBehaviour {

	public static HighScores Instance;
	public static List<Player> players = new List<Player>();

	private const string keyPrefix = "HighScore";

	void Awake () {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		LoadScores();
	}

	/// <summary>
	/// A new entry goes after those with the same or a higher score, so on a tie the older entry
	/// keeps its rank.
	/// </summary>
	public void SaveHighScore (string name, int score, string time) {
		Player player = new Player();
		player.Name = name;
		player.Score = score;
		player.Time = time;

		int index = 0;
		while(index < players.Count && players[index].Score >= score)
			index++;
		players.Insert(index, player);

		SaveScores();
	}

	void LoadScores () {
		players = new List<Player>();
		int count = PlayerPrefs.GetInt(keyPrefix + "Count", 0);
		for(int i = 0; i < count; i++) {
			Player player = new Player();
			player.Name = PlayerPrefs.GetString(keyPrefix + i + "Name", player.Name);
			player.Score = PlayerPrefs.GetInt(keyPrefix + i + "Score", player.Score);
			player.Time = PlayerPrefs.GetString(keyPrefix + i + "Time", player.Time);
			players.Add(player);
		}
	}

	void SaveScores () {
		PlayerPrefs.SetInt(keyPrefix + "Count", players.Count);
		for(int i = 0; i < players.Count; i++) {
			PlayerPrefs.SetString(keyPrefix + i + "Name", players[i].Name);
			PlayerPrefs.SetInt(keyPrefix + i + "Score", players[i].Score);
			PlayerPrefs.SetString(keyPrefix + i + "Time", players[i].Time);
		}
	}
}
