/*
 * Turns a round on-screen button into a swipe selector for the player's three forms. Pressing
 * inside the button's circle opens the selection panel at the finger, hides the button and starts
 * slow motion. A press anywhere else triggers the current form's ability instead. Dragging
 * highlights the form the swipe points at, and releasing picks it by angle (up Cloud, left Water,
 * down Ice) and restores the button. Key and rescuee icons appear when Stats reports those items,
 * and slow motion ends by itself after three real seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StatesControl : MonoBehaviour
{
    public static StatesControl instance;

    [SerializeField] private Button StatesButton;
    [SerializeField] private EventTrigger eventTrigger;
    [SerializeField] private Image keyImage;
    [SerializeField] private Image rescueeImage;
    [SerializeField] private GameObject StatesChangePanelNew;
    [SerializeField] private Image WhisperImage;
    [SerializeField] private Image WalterImage;
    [SerializeField] private Image PhrostImage;

    /// <summary>
    /// World-space square around the button, computed once in Start; moving or rescaling the button
    /// later does not update it.
    /// </summary>
    private Rect statesButtonRect;
    private Vector2 swipe;
    private bool isSlowMotion = false;
    /// <summary>
    /// Handle to the pending auto-cancel, so any later toggle can stop it before changing the
    /// slow-motion state.
    /// </summary>
    private Coroutine slowMotionCanceler;
    private Animator slowMotionAnimator;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        RegisterPointerTriggers();
        
        // Subscribed in Start because PlayerControl sets its instance and Stats in Awake.
        PlayerControl.instance.Stats.OnItemCollected += OnPlayerCollectedItem;

        Rect rect = StatesButton.GetComponent<RectTransform>().rect;
        Vector3 worldPoint = StatesButton.transform.position;
        // Height is used for both sides, treating the button as a circle: a 100-unit-high rect at
        // lossy scale 0.5 gives a 50-unit square centred on the button.
        float diameter = rect.height * StatesButton.transform.lossyScale.y;
        statesButtonRect = new Rect(worldPoint.x - diameter / 2f, worldPoint.y - diameter / 2f, diameter, diameter);
        slowMotionAnimator = GameObject.Find("UICanvases/CanvasForJoystick/SlowMotionBlur").GetComponent<Animator>();
    }

    private void RegisterPointerTriggers()
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> callbackDown = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerDown);
        entry.callback.AddListener(callbackDown);
        eventTrigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> callbackUp = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerUp);
        entry.callback.AddListener(callbackUp);
        eventTrigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Drag;
        entry.callback.AddListener((eventData) => { OnPointerDrag(eventData); });
        eventTrigger.triggers.Add(entry);
    }

    /// <summary>
    /// False disables the button, closes any open panel, shows the button and dims all three icons
    /// to 25% alpha. True only restores interactability.
    /// </summary>
    public void EnableStateChanging(bool enable = true)
    {
        StatesButton.interactable = enable;
        if (!enable)
        {
            StatesButton.gameObject.SetActive(true);
            StatesChangePanelNew.SetActive(false);
            WhisperImage.color = WalterImage.color = PhrostImage.color = new Color(1f, 1f, 1f, 0.25f);
        }
    }

    private void OnPointerDown(BaseEventData baseData)
    {
        PointerEventData pointer = baseData as PointerEventData;

        // A press outside the circle, or while the button is hidden, goes to the current form's
        // ability.
        if (StatesButton.isActiveAndEnabled &&  IsPointerOnStatesButton(pointer.pressPosition))
        {
            if (StatesButton.IsInteractable()) // this is to prevent changing imtermediary stages
            {
                StatesChangePanelNew.SetActive(true);
                StatesChangePanelNew.GetComponent<RectTransform>().position = pointer.position;
                StatesButton.gameObject.SetActive(false);
                SlowMotionToggle(true);
            }
        }

        else
        {
            PlayerControl.instance.CurrentCharControl.ActivateAbility(true);
        }

    }

    private void OnPointerUp(BaseEventData baseData)
    {
        PointerEventData pointer = baseData as PointerEventData;

        if (StatesChangePanelNew.activeSelf)
        {
            // Swipe from press to release: (10, 80) is about 7° from up and picks Cloud, and (-80,
            // 10) is about 7° from left and picks Water. A rightward swipe matches nothing and
            // keeps the form.
            Vector2 swipe = pointer.position - pointer.pressPosition;

            // Left uses <= while up and down use <, so an exact diagonal such as (-1, 1) selects
            // Water.
            if (Vector2.Angle(Vector2.up, swipe) < 45f)
            {
                PlayerControl.instance.StartTransform((int)PlayerControl.State.Cloud);
            }
            else if (Vector2.Angle(-Vector2.right, swipe) <= 45f)
            {
                PlayerControl.instance.StartTransform((int)PlayerControl.State.Water);
            }
            else if (Vector2.Angle(-Vector2.up, swipe) < 45f)
            {
                PlayerControl.instance.StartTransform((int)PlayerControl.State.Ice);
            }

            StatesChangePanelNew.SetActive(false);
            WhisperImage.color = WalterImage.color = PhrostImage.color = new Color(1f, 1f, 1f, 0.25f);
            StatesButton.gameObject.SetActive(true);
            SlowMotionToggle(false);
        }
		StopAllCoroutines();
        PlayerControl.instance.CurrentCharControl.ActivateAbility(false);


    }

    private void OnPointerDrag(BaseEventData baseData)
    {
        // Every drag event dims all icons and then brightens at most one, using the same angle
        // tests as release: Whisper for up, Walter for left, Phrost for down.
        WhisperImage.color = WalterImage.color = PhrostImage.color = new Color(1f, 1f, 1f, 0.25f);

        PointerEventData pointer = baseData as PointerEventData;
        swipe = pointer.position - pointer.pressPosition;

        if (StatesChangePanelNew.activeSelf)
        {


            if (Vector2.Angle(Vector2.up, swipe) < 45f)
            {
                
				WhisperImage.color = new Color(1f, 1f, 1f, 1f);
            }
            else if (Vector2.Angle(-Vector2.right, swipe) <= 45f)
            {
                
				WalterImage.color = new Color(1f, 1f, 1f, 1f);
            }
            else if (Vector2.Angle(-Vector2.up, swipe) < 45f)
            {
                
				PhrostImage.color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    private bool IsPointerOnStatesButton(Vector2 pointerPos)
    {
        // The point is inside when its distance from the centre is under half the height: with a
        // 50-unit diameter, 24 units counts and 25 does not.
        return statesButtonRect.height / 2f > Mathf.Abs((statesButtonRect.center - pointerPos).magnitude);
    }

    private void OnPlayerCollectedItem(Collectible item)
    {
        if (item.Type == Collectible.CollectibleType.Key)
        {
            keyImage.enabled = true;
        }
        else if(item.Type == Collectible.CollectibleType.Rescuee)
        {
            keyImage.enabled = false;
            rescueeImage.enabled = true;
        }
    }

    public void SlowMotionToggle(bool? overrideState = null)
    {
        const bool ON = true;

        if(slowMotionCanceler != null)
        {
            StopCoroutine(slowMotionCanceler);
        }

        // With no argument the state flips: off turns on and on turns off. True always restarts
        // slow motion with a fresh three-second cancel, and false always turns it off.
        if ((!isSlowMotion && !overrideState.HasValue) || (overrideState.GetValueOrDefault() == ON && overrideState.HasValue))
        {
            isSlowMotion = true;
            // Halving both time scale and physics step keeps 50 physics steps per real second, the
            // same as 0.02 at full speed.
            Time.timeScale = 0.5f;
            Time.fixedDeltaTime = 0.01f;
            slowMotionAnimator.SetBool("IsBlurEnabled", true);
            slowMotionCanceler = StartCoroutine(CancelSlowMotion());
        }
        else
        {
            slowMotionAnimator.SetBool("IsBlurEnabled", false);
            isSlowMotion = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
        }
    }
    //To cancel the slow motion after some time
    private IEnumerator CancelSlowMotion()
    {
        float cancelTime = 3f;
        float cancelTimer = 0f;

        // Unscaled time makes this three real seconds, rather than six at half speed.
        while(cancelTimer < cancelTime)
        {
            yield return null;
            cancelTimer += Time.unscaledDeltaTime;
        }

        SlowMotionToggle(false);
    }
}
