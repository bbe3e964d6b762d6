/*
 * Counts play time for a timer label. Update adds frame time to a pending sum and, each time that
 * sum passes one second, folds it into a DateTime and redraws the label as minutes and seconds.
 * StopTimer and ElapsedTime flush the pending part first, so their reading is current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static Timer Instance;

    private Text timerText;
    private float timer = 0f;
    private bool isRunning = true;
    private DateTime time = new DateTime();

    public TimeSpan ElapsedTime
    {
        get { UpdateTime(); return time - DateTime.MinValue; }
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        timerText = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isRunning)
        {
            return;
        }
        timer += Time.deltaTime;

        // For example, three frames of 0.4 s give 1.2 s, which is added whole.
        if (timer > 1.0f)
        {
            UpdateTime();
        }
    }

    private void UpdateTime()
    {
        time = time.AddSeconds(timer);
        timerText.text = string.Format("{0:0}:{1:00}", time.Minute, time.Second);
        timer = 0;
    }

    public void StartTimer()
    {
        isRunning = true;
    }

    public void StopTimer()
    {
        isRunning = false;
        UpdateTime();
    }

    public void ResetTimer()
    {
        time = new DateTime();
        timerText.text = "00:00";
        timer = 0;
    }

}
