/*
 * Picks the scene for the selected planet and level, then loads it in the background while the
 * slider shows load progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelLoadingScreen : MonoBehaviour 
{
	[SerializeField]
	private Slider progressBar = null;

    void Start()
    {
		string planetNum = LevelSelection.CurrentPlanet > 1 ? LevelSelection.CurrentPlanet.ToString() : string.Empty;
		// Levels above 10 are boss scenes. Planet 1 has no number in its names: planet 1, level 3
		// gives "Level3"; planet 2, level 5 gives "Level25"; planet 2, level 11 gives "Boss2".
		string levelToLoad = LevelSelection.CurrentLevel > 10 ? "Boss"+LevelSelection.CurrentPlanet : "Level"+planetNum+LevelSelection.CurrentLevel;
        StartCoroutine(LoadLevelAsync(levelToLoad));
    }

	private IEnumerator LoadLevelAsync(string levelName) 
	{
		AsyncOperation operation = Application.LoadLevelAsync(levelName);
		operation.allowSceneActivation = true;

		while (!operation.isDone) 
		{
			// Polls every 0.1 seconds until the load completes.
			yield return new WaitForSeconds(0.1f);
			progressBar.value = operation.progress;
		}
	}
}
