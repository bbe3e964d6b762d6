/*
 * Shows a stamina-cost icon only outside premium mode and keeps it sized to its parent rectangle.
 * When the shorter side of rectTransform changes, the icon is moved half that length left and down
 * and resized to 45% of it. ExecuteInEditMode lets the resize run in the editor, while the premium
 * check in Awake runs only in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StaminaCostIcon : MonoBehaviour {

	[SerializeField]
	RectTransform rectTransform;
	[SerializeField]
	RectTransform iconRectTransform;

	float prevMin = float.MaxValue;
	void Awake() {
		Stamina.OnPremiumStatusChanged += OnPremiumModeChanged;
		if (Application.isPlaying) {
			OnPremiumModeChanged();
		}
    }

    void OnDestroy()
    {
        Stamina.OnPremiumStatusChanged -= OnPremiumModeChanged;
    }

    void OnPremiumModeChanged() {
		iconRectTransform.gameObject.SetActive(!Stamina.IsPremiumMode);
	}

    void OnRectTransformDimensionsChange()
    {
        Rect rect = rectTransform.rect;

        // E.g. a 100x80 rect gives min 80: the icon goes to (-40, -40) and becomes 36x36.
        float min = rect.width < rect.height ? rect.width : rect.height;
        if (min == prevMin) // if there is no change in min value, return.
            return;
        prevMin = min;

        iconRectTransform.anchoredPosition = new Vector2(-min*0.5f, -min*0.5f);
		iconRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, min*0.45f);
        iconRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, min*0.45f);
    }
}
