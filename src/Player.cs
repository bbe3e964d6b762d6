/*
 * Serializable record of a player's name, score and time, with placeholder defaults.
 */
using System;


[Serializable]
public class Player {

	public string Name;
	public int Score;
	public string Time;
	
	public Player ()
	{
		Name = "Player";
		Score = 0;
		Time = "00:00:0000";
	}
	
}
