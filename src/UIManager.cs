using UnityEngine;

public class UIManager : MonoBehaviour
{
    public Animator statesPanel;
    public Animator stateFade;

    void Start()
    {
        InitStateSelectionPanelPosition();
    }

    // Pushes the state selector panel to a position off screen
    void InitStateSelectionPanelPosition()
    {
        RectTransform statesPanelRectTransform = (RectTransform)statesPanel.gameObject.transform;
        Vector2 statesPanelPosition = statesPanelRectTransform.anchoredPosition;
        statesPanelPosition.x += 480; // Width of panel.
        statesPanelRectTransform.anchoredPosition = statesPanelPosition;
    }

    // Toggles the state selector panel
    public void ToggleStateSelectionPanel()
    {
        // The Animator is switched on only here, at the first toggle.
        statesPanel.enabled = true;
        bool isHidden = statesPanel.GetBool("isHidden");
        statesPanel.SetBool("isHidden", !isHidden);
        // The fade follows the panel: when a hidden panel is shown, the fade turns on, and when it
        // is hidden again, the fade turns off.
        stateFade.SetBool("isFaded", isHidden);
    }
}
