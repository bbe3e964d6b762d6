/*
 * A health bar whose "Content" child is hidden unless the scene name starts with "Level2" and is
 * not exactly "Level2".
 */
using UnityEngine;
using UnityEngine.UI;

public class HeatBar : HealthBar
{
    private GameObject content;

    void Awake()
    {
        content = transform.FindChild("Content").gameObject;
        if (!Application.loadedLevelName.StartsWith("Level2") || Application.loadedLevelName == "Level2")
            content.SetActive(false);
    }
}
