/*
 * A popup that shows a lockable target's unlock price near a given position and hides itself
 * shortly after any new touch. OnEnable places it at TargetPosition plus offset and records the
 * current touch count. Update compares the touch count against that record each frame, and a rise
 * starts a coroutine that deactivates the object after 0.1 seconds. Awake hides the popup, and
 * with no target set OnEnable changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UnlockLevelPopup : MonoBehaviour
{
    [SerializeField]
    Text priceText;
    [SerializeField]
    Vector2 offset;

    [HideInInspector]
    public Vector2 TargetPosition;
    public SoM.ILockable target;


    RectTransform rectTransform;

    int touchCount;
    bool shouldDisable;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        gameObject.SetActive(false);
    }

    void Update ()
    {
        // While a delayed hide is pending, this flag stops further coroutines from starting;
        // OnEnable clears it.
        if (shouldDisable)
            return;
        if (Input.touchCount > touchCount)
        {
            StartCoroutine(DelayedDisable());
        }
        touchCount = Input.touchCount;
    }

    void OnEnable()
    {
        if (target == null)
            return;
        shouldDisable = false;
        rectTransform.position = TargetPosition + this.offset;
        // Recording the count here means only touches added after enabling close the popup.
        touchCount = Input.touchCount;
        priceText.text = target.UnlockPrice.ToString() + " x";
    }

    IEnumerator DelayedDisable()
    {
        shouldDisable = true;
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }
}
