/*
 * Shows the current level's results in a popup each time it is enabled: header, stars, score, best
 * time, target time, collected items and the developers' best time. Awake centers the popup and
 * hides it. OnEnable refreshes every text from World's current level, and the close button hides
 * the popup again.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class LevelDetailsPopup : MonoBehaviour
{
    [SerializeField]
    private Text headerText;
    [SerializeField]
    private Button[] stars;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text targetTimeText;
    [SerializeField]
    private Text devsBestText;
    [SerializeField]
    private Text collectiblesText;
    [SerializeField]
    private Text thirdStarLabelText;

    void Awake()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        var current = World.Instance.GetCurrentLevel();
        // Without a current level, the previous texts stay as they were.
        if (current == null)
            return;

        // Level 11 and above is shown as the boss level: it gets a different header and third-star
        // label, and the item count is hidden.
        headerText.text = (current.LevelNum < 11) ? "Level " + current.LevelNum : "Boss. L. Evilborg";
        thirdStarLabelText.text = current.LevelNum < 11 ? "Items collected" : "Unharmed";
        ShowStars(current.StarScore);

        scoreText.text = "Score: " + current.Score;

        // Seconds are shown as m:ss, for example 125 gives "2:05"; only the Minutes component is
        // used, so 3700 seconds shows "1:40".
        TimeSpan timeSpan = TimeSpan.FromSeconds(current.Time);
        timeText.text = "Time: " + string.Format("{0:0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);

        timeSpan = TimeSpan.FromSeconds(current.TargetTime);
        targetTimeText.text = "Target: " + string.Format("{0:0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);

        // The collected count is always shown out of a fixed total of three.
        collectiblesText.text = "Items: " + Collectible.CollectiblesToAmount(current.Collection) + " / " + 3;
        collectiblesText.gameObject.SetActive(current.LevelNum < 11);

        timeSpan = TimeSpan.FromSeconds(current.DevsBestTime);
        devsBestText.text = "Devs' best: " + string.Format("{0:0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
        // The developers' best time is revealed only once the target time has been beaten.
        devsBestText.gameObject.SetActive((current.StarScore & Level.StarScoreEnum.TimeBeaten) == Level.StarScoreEnum.TimeBeaten);
    }

    /// <summary>
    /// Stars light up through interactable for passed, time beaten and all collected; DevsBeaten
    /// has no star here, and at least three buttons are needed.
    /// </summary>
    private void ShowStars(Level.StarScoreEnum score)
    {
        stars[0].interactable = (score & Level.StarScoreEnum.LevelPassed) == Level.StarScoreEnum.LevelPassed;
        stars[1].interactable = (score & Level.StarScoreEnum.TimeBeaten) == Level.StarScoreEnum.TimeBeaten;
        stars[2].interactable = (score & Level.StarScoreEnum.AllCollected) == Level.StarScoreEnum.AllCollected;
    }

    public void OnCloseButtonClicked()
    {
        gameObject.SetActive(false);
    }
}
