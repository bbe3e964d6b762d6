/*
 * Drives an in-game tutorial as a sequence of show and hide steps. Each of the six steps has an
 * activation method kept in steps. The counter currentTutorial moves two per step: an even value
 * shows a step and an odd value hides it, which is why the Tutorials values are spaced by two.
 * MoveNext advances the counter; it is called by trigger objects and by player state changes that
 * match a shown state step. Start hides the states button when the tutorial starts before the
 * state steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;

    [SerializeField]
    private GameObject rightThumb;
    [SerializeField]
    private Animator leftThumbAnim;
    [SerializeField]
    private Animator leftTextAnim, screenSplitterAnim;
    [SerializeField]
    private Animator rightThumbAnim;
    [SerializeField]
    private Animator rightTextAnim;
    [SerializeField]
    private Text rightText;
    [SerializeField]
    private Tutorials startingTutorial;

    /// <summary>
    /// Indexed by currentTutorial / 2, in the same order as the Tutorials values.
    /// </summary>
    private ActivateTutorial[] steps;
    private int currentTutorial;

    private GameObject statesButton;

    private delegate void ActivateTutorial(bool activate = true);

    Vector2 rightThumbOrigPos;

    /// <summary>
    /// Each value is the counter value at which that step is shown; Move is 0.
    /// </summary>
    public enum Tutorials
    {
        Move,
        Jump = 2,
        DoubleJump = 4,
        StateToIce = 6,
        BoostIce = 8,
        StateToCloud = 10
    }
    
    void Awake()
    {
        Instance = this;
        CreateTutorialSteps();
        // Starting one below means the first MoveNext lands on the starting step's even value and
        // shows it, e.g. Jump gives 1, and MoveNext makes it 2 and shows steps[1].
        currentTutorial = (int) startingTutorial - 1;
    }

    // To simplify multiple UI calls, all in one function, sent a reference to this functin when it is time to invoke.
    void CreateTutorialSteps()
    {
        steps = new ActivateTutorial[] { ActivateTutorialMove, ActivateTutorialJump, ActivateTutorialDoubleJump,
            ActivateTutorialStateToIce, ActivateTutorialBoostIce, ActivateTutorialStateToCloud };
    }

    void Start()
    {
        // Found by hierarchy path; the state steps read its RectTransform to place the thumb.
        statesButton = GameObject.Find("UICanvases/InGameCanvas/StatesButton");
        PlayerControl.instance.OnStateChanged += OnPlayerStateChanged;

        // If starting tutorial is before state tutoirals, disable the button via script.
        if (currentTutorial < (int)Tutorials.StateToIce) {
            statesButton.SetActive(false);
        }
    }

    void OnDestroy()
    {
        PlayerControl.instance.OnStateChanged -= OnPlayerStateChanged;
    }

    public void MoveNext()
    {
        currentTutorial++;
        // Past the last step the counter still grows but nothing runs, e.g. 11 hides StateToCloud
        // (11 / 2 = 5, odd), and 12 gives index 6, which is out of range.
        if (currentTutorial / 2 < steps.Length)
            steps[currentTutorial / 2](currentTutorial % 2 == 0);
    }

    void ActivateTutorialMove(bool activate = true)
    {
        leftThumbAnim.SetBool("IsVisible", activate);
        leftTextAnim.SetBool("IsVisible", activate);
        screenSplitterAnim.SetBool("IsVisible", activate);
    }

    void ActivateTutorialJump(bool activate = true)
    {
        rightThumbAnim.SetBool("IsSingleTapping", activate);
        rightTextAnim.SetBool("IsVisible", activate);
        screenSplitterAnim.SetBool("IsVisible", activate);
    }

    void ActivateTutorialDoubleJump(bool activate = true)
    {
        rightThumbAnim.SetBool("IsDoubleTapping", activate);
        // The text is set even when hiding; only the animator flags depend on activate.
        rightText.text = "Tap again in air to double jump";
        rightTextAnim.SetBool("IsVisible", activate);
        screenSplitterAnim.SetBool("IsVisible", activate);
    }

    void ActivateTutorialStateToIce(bool activate = true)
    {
        var rect = rightThumb.GetComponent<RectTransform>();
        // The thumb's position is saved only when showing, so hiding can put it back; hiding
        // without an earlier show restores the zero vector.
        if (activate)
            rightThumbOrigPos = rect.anchoredPosition;

        var temperature = statesButton.GetComponent<RectTransform>();
        // Places the thumb on the button's x and at its top edge (center y plus half the height)
        // lowered by 145 units; the cloud step uses the top edge itself.
        float temperaturePos = temperature.anchoredPosition.y + temperature.rect.height/2 - 145f;
        float temperatureXPos = temperature.anchoredPosition.x;
        rect.anchoredPosition = activate ? new Vector2(temperatureXPos, temperaturePos) : rightThumbOrigPos;

        // Both showing and hiding this step turn the button on, so it stays visible from here on.
        statesButton.SetActive(true);

        rightThumbAnim.SetBool("IsDownSwiping", activate);
        rightText.text = "Swipe down from thermometer to change state to ice";
        rightTextAnim.SetBool("IsVisible", activate);
        screenSplitterAnim.SetBool("IsVisible", activate);

    }

    void ActivateTutorialBoostIce(bool activate = true)
    {
        rightThumbAnim.SetBool("IsTapHolding", activate);
        rightText.text = "Tap and hold to boost movement speed";
        rightTextAnim.SetBool("IsVisible", activate);
        screenSplitterAnim.SetBool("IsVisible", activate);
    }

    void ActivateTutorialStateToCloud(bool activate = true)
    {
        var rect = rightThumb.GetComponent<RectTransform>();
        if (activate)
            rightThumbOrigPos = rect.anchoredPosition;

        var temperature = statesButton.GetComponent<RectTransform>();
        float temperaturePos = temperature.anchoredPosition.y + temperature.rect.height/2;
        float temperatureXPos = temperature.anchoredPosition.x;
        rect.anchoredPosition = activate ? new Vector2(temperatureXPos, temperaturePos) : rightThumbOrigPos;
        rightThumbAnim.SetBool("IsUpSwiping", activate);
        rightText.text = "Swipe up from thermometer to change state to cloud";
        rightTextAnim.SetBool("IsVisible", activate);
        screenSplitterAnim.SetBool("IsVisible", activate);

    }

    void OnPlayerStateChanged(PlayerControl.State oldState, PlayerControl.State newState)
    {
        // A state step advances only while it is shown (even value) and only for the matching new
        // state, e.g. at 6, switching to Ice moves the counter to 7 and hides the ice step.
        if (currentTutorial == (int) Tutorials.StateToIce && newState == PlayerControl.State.Ice)
        {
            MoveNext();
        }
        else if (currentTutorial == (int) Tutorials.StateToCloud && newState == PlayerControl.State.Cloud)
        {
            MoveNext();
        }
    }
}
