using UnityEngine;

public class TimerManager : MonoBehaviour
{
    public GUIStyle guiStyle;
    public GUIStyle guiStyleBig;
    public bool timeAttackMode = false;
    [HideInInspector]
    public bool showEndTime = false;
    [HideInInspector]
    public bool timerRunning = false;
    int minutes = 0;
    int seconds = 0;
    float fraction = 0;
    float startTime = 0;

    // Use this for initialization
    void Start()
    {
        if (!timeAttackMode)
        {
            Destroy(this);
        }
        timerRunning = true;
        startTime = Time.time;
    }

    public string GetTimeString()
    {
        return string.Format("{0:00}:{1:00}:{2:0000}", minutes, seconds, fraction);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        if (timerRunning)
        {
            // All three fields come from the time since Start, as one clock.
            float elapsed = Time.time - startTime;
            int timeInSeconds = (int)elapsed;
            // For example, 125 s gives 2 and 5, shown as 02:05.
            minutes = timeInSeconds / 60;
            seconds = timeInSeconds % 60;
            // The last field is the rest of that time. For example, 12.3456 s gives 3456.
            fraction = (int)(elapsed * 10000) % 10000;
        }

        // Once timerRunning is false, this label keeps the values from the last update.
        if (showEndTime)
        {
            GUI.Label(new Rect((Screen.width / 2) - 100, (Screen.height / 2) - 40, 200, 80), "Your time: " + string.Format("{0:00}:{1:00}:{2:0000}", minutes, seconds, fraction), guiStyleBig);
        }
        else
        {
            GUI.Label(new Rect((Screen.width / 2) - 150, Screen.height - 70, 200, 80), "Time:", guiStyle);
            GUI.Label(new Rect((Screen.width / 2) - 50, Screen.height - 70, 200, 80), string.Format("{0:00}:{1:00}:{2:0000}", minutes, seconds, fraction), guiStyle);
        }
    }
}
