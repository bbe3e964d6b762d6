/*
 * Spawns a one-axis horizontal touch joystick where the finger lands and turns the finger's
 * horizontal distance from the joystick's center into a Slider value. The object starts hidden,
 * and its pointer-down, pointer-up and drag handlers are attached to an EventTrigger found from
 * this object upward. On pointer down it claims that pointer's id, shows itself clamped inside the
 * left half of the screen and reads an initial value. Drags from the same pointer update the
 * value, keep the joystick above the finger and slide it sideways once the finger goes far enough
 * past the slide area. Pointer up resets everything. touchID holds which pointer owns the
 * joystick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Joystick : MonoBehaviour {
	#region Fields
	[SerializeField]
	private float sliderVerticalOffset = 100f;
	[SerializeField]
	private RectTransform handleSlideArea;

	private RectTransform rectTransform;
	private Slider slider;
	private Image sliderHandleImage;

	private float screenWidthHalf;
	private float joyWidthHalf;
	private float joyHeightHalf;
	private float joySlideAreaHalf;
	private float horDistBeforeMovingJoystick;

	private Color handleColorMaxed = new Color(0.6862745f, 0.6862745f, 0.6862745f);

	/// <summary>
	/// -100 means no pointer owns the joystick; HideJoystick puts it back to this value.
	/// </summary>
	private int touchID = -100;
	#endregion

	#region properties
	#endregion

	#region public method
	// Use this for initialization
	void Awake() {
		rectTransform = GetComponent<RectTransform>();
		slider = GetComponent<Slider>();
		sliderHandleImage = handleSlideArea.gameObject.GetComponentInChildren<Image>();
		// Falls back to 96 when the platform reports no dpi; these half sizes are rect sizes
		// scaled by dpi over 96, so a rect is in pixels of a 96 dpi screen.
		float dpiScale = (Screen.dpi > 0 ? Screen.dpi : 96) / 96f;
		screenWidthHalf = Screen.width * 0.5f;
		joyWidthHalf = rectTransform.rect.width * 0.5f * dpiScale;
		joyHeightHalf = rectTransform.rect.height * 0.5f * dpiScale;
		// Distance from the center at which the finger gives a ratio of ±1; e.g. a 200 wide slide
		// area at dpiScale 1 gives 100, so a finger 50 right of center assigns 0.5.
		joySlideAreaHalf = handleSlideArea.rect.width * 0.5f * dpiScale;
		horDistBeforeMovingJoystick = rectTransform.rect.width * 0.5f * dpiScale;
	}

	void Start() {
		//start hidden
		gameObject.SetActive(false);
		RegisterEvents();
	}

	void RegisterEvents() {
		EventTrigger trigger = this.GetComponentInParent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback.AddListener((eventData) => {
			OnPointerDown(eventData);
		});
		trigger.triggers.Add(entry);

		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback.AddListener((eventData) => {
			OnPointerUp(eventData);
		});
		trigger.triggers.Add(entry);

		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.Drag;
		entry.callback.AddListener((eventData) => {
			OnDrag(eventData);
		});
		trigger.triggers.Add(entry);
	}

	public void OnPointerDown(BaseEventData data) {
		PointerEventData pointerData = data as PointerEventData;
		// A press is taken when no pointer owns the joystick or the owning pointer presses again,
		// so a second finger cannot grab it.
		if(pointerData == null || (touchID != -100 && pointerData.pointerId != touchID)) {
			return;
		}

		touchID = pointerData.pointerId;
		Vector2 pos = pointerData.position;
		
		gameObject.SetActive(true);
		// Keeps the joystick inside the left half of the screen with a 10 margin on the left; e.g.
		// Screen.width 1080 and joyWidthHalf 150 allow x from 160 to 390.
		float x = Mathf.Clamp(pos.x, 0f + joyWidthHalf + 10f, screenWidthHalf - joyWidthHalf);
		float y = Mathf.Clamp(pos.y + sliderVerticalOffset, 0f + joyHeightHalf, Screen.height - joyHeightHalf);
		rectTransform.position = new Vector3(x, y, 1f);
		// Runs the drag logic at once; if the touch was inside the clamp range the center sits
		// under the finger and the value is 0.
		OnDrag(data);
	}

	public void OnPointerUp(BaseEventData data) {
		PointerEventData pointerData = data as PointerEventData;
		if(pointerData == null || pointerData.pointerId != touchID) {
			return;
		}
		HideJoystick();
	}

	public void OnDrag(BaseEventData data) {
		PointerEventData pointerData = data as PointerEventData;
		if(pointerData == null || pointerData.pointerId != touchID) {
			return;
		}

		Vector2 pos = pointerData.position;
		float distTouchSlider = pos.x - rectTransform.position.x;
		// Slider clamps the assigned ratio to its own min and max; the grey handle color is used
		// only when the stored value is exactly ±1.
		slider.value = distTouchSlider / joySlideAreaHalf;

		if(Mathf.Abs(slider.value) == 1) {
			sliderHandleImage.color = handleColorMaxed;
		} else {
			sliderHandleImage.color = Color.white;
		}

		// Example: slide half 100, extra distance 150, finger 300 to the right gives 50, so the
		// joystick moves 50 right; a finger 200 to the left gives -50, which becomes 0.
		float horOffset = Mathf.Abs(distTouchSlider) - joySlideAreaHalf - horDistBeforeMovingJoystick;
		horOffset = horOffset > 0 ? horOffset * Mathf.Sign(distTouchSlider) : 0 ;

		float x = Mathf.Clamp(rectTransform.position.x + horOffset, 0f + joyWidthHalf + 10f, screenWidthHalf - joyWidthHalf);
		float y = Mathf.Clamp(pos.y + sliderVerticalOffset, 0f + joyHeightHalf, Screen.height - joyHeightHalf);
		rectTransform.position = new Vector3(x, y, 0f);
	}

	public void HideJoystick() {
		// Clearing the owner lets the next press from any pointer claim the joystick.
		touchID = -100;
		slider.value = 0;
		gameObject.SetActive(false);
		sliderHandleImage.color = Color.white;
	}
	#endregion
}
