/*
 * Displays a value as a row of on/off meter bars, with an optional image for the fractional part
 * and shield visuals tied to the player's ice state. Setting Value redraws the bars. Start
 * subscribes to player state changes only when a shield object is assigned, and OnDestroy
 * unsubscribes under the same condition.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] meterBars;
    
    [Tooltip("Also fractional values are presented if this is set")]
    [SerializeField]
    protected Image lastBar;
    [SerializeField]
    protected GameObject shieldIcon;
    [SerializeField]
    protected GameObject shieldBar;

    protected float _value;
    protected int indexCorrection;
    protected float lastValue = -1;

    public float Value
    {
        get
        {
            return _value;
        }
        set
        {
            if (_value == value) return;

            _value = value;
            UpdateUI();
            // lastValue is recorded after UpdateUI, so UpdateUI compares the new whole part with
            // the previous one.
            lastValue = value;
        }
    }

    protected void Start()
    {
        if (shieldBar || shieldIcon)
            PlayerControl.instance.OnStateChanged += OnPlayerStateChanged;

        // With a fractional image, the last meter bar holds the fraction, so every whole-bar
        // threshold shifts down by one.
        if (lastBar)
            indexCorrection = 1;

        UpdateUI();
    }

    protected void OnDestroy()
    {
        if (shieldBar || shieldIcon)
            PlayerControl.instance.OnStateChanged -= OnPlayerStateChanged;
    }

    protected void OnPlayerStateChanged(PlayerControl.State oldState, PlayerControl.State newState)
    {
        if (shieldBar)
            shieldBar.SetActive(newState == PlayerControl.State.Ice);

        if (shieldIcon)
            shieldIcon.SetActive(newState == PlayerControl.State.Ice);
    }

    protected void UpdateUI()
    {
        if (lastBar)
        {
            meterBars[meterBars.Length - 1].SetActive(true);
            // For example, a Value of 2.6 gives a fill of 0.6.
            lastBar.fillAmount = (Value - (int)Value);
        }

        // Whole bars are redrawn only when the integer part changes; lastValue starts at -1, so
        // the first call always draws.
        if ((int)lastValue == (int)Value)
            return;

        for (int i = 0; i < meterBars.Length; i++)
        {
            // Bars fill from the end: with five bars and no fraction image, bar i is on when Value
            // >= 5 - i, so a Value of 3 lights bars 2, 3 and 4.
            meterBars[i].SetActive(Value >= (meterBars.Length - i - indexCorrection));
        }
    }
}
