/*
 * Drives one level button on the selection screen: a lock overlay that can block or allow play,
 * three stars and a medal. Awake caches children by position, so the hierarchy order matters:
 * child 0 is the lock and child 1 holds the three stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour 
{
	[SerializeField]
	private GameObject medal = null;
	[SerializeField]
	private bool showStars = true;

	public int LevelNum = 1;

	private Button levelButton = null;
	private GameObject lockObject = null;
	private Button lockButton = null;
	private GameObject[] stars = null;

	private void Awake() 
	{
		levelButton = GetComponent<Button> ();
		lockObject = transform.GetChild(0).gameObject;
		lockButton = lockObject.GetComponent<Button> ();

		// With stars turned off, the stars array stays null and ShowStars returns early.
		if (!showStars)
			return;

		stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		    stars[i] = transform.GetChild(1).GetChild(i).gameObject;
	}

	public void ShowStars(Level.StarScoreEnum score)
	{
		if (!showStars)
		    return;

		// Each flag of the score is tested on its own, so a level can show any mix of stars and
		// the medal.
		stars[1].SetActive((score & Level.StarScoreEnum.LevelPassed) == Level.StarScoreEnum.LevelPassed);
		stars[0].SetActive((score & Level.StarScoreEnum.TimeBeaten) == Level.StarScoreEnum.TimeBeaten);
		stars[2].SetActive((score & Level.StarScoreEnum.AllCollected) == Level.StarScoreEnum.AllCollected);
		medal.SetActive((score & Level.StarScoreEnum.DevsBeaten) == Level.StarScoreEnum.DevsBeaten);
	}

	/// <summary>
	/// The lock button's interactable state is set separately from whether the lock is visible.
	/// </summary>
	public void SetLocked(bool locked = true, bool unlockable = true) 
	{
		levelButton.interactable = !locked;
		lockObject.SetActive(locked);
		lockButton.interactable = unlockable;
	}
}
