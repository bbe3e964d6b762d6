// Stand-in for the community AchievementManager script (not rebuilt), on the object
// "Achievements": it keeps each achievement's progress, saved in PlayerPrefs. Nothing is shown.
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	public void AddProgressToAchievement(string achievementName, float progressAmount)
	{
		PlayerPrefs.SetFloat(Key(achievementName), GetProgress(achievementName) + progressAmount);
	}

	public float GetProgress(string achievementName)
	{
		return PlayerPrefs.GetFloat(Key(achievementName), 0f);
	}

	private static string Key(string achievementName)
	{
		return "Achievement." + achievementName;
	}
}
