/*
 * Snaps a horizontally scrolling row of planet buttons so that the one nearest SnapPosition
 * settles into place. Each frame, Update finds the closest button by world x distance. Unless a
 * drag is in progress, it eases the scroll panel toward the anchored x that centres that button.
 * BeginDraggingPlanets and EndDraggingPlanets set the drag flag, and LoadScene fades out before
 * loading another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPlanetSelectionManager : MonoBehaviour {
  public RectTransform ScrollPanel;
  public Button[] PlanetButtons;
  public RectTransform SnapPosition;

	public AudioClip swipeSound, backSound;

  float[] buttonDistances;
  
  int spaceBetweenPlanets;
  public float snapSpeed = 20f;
  bool isDragging;

  int closestButton;

  void Start() {
    CameraFade.StartAlphaFade( Color.black, true, 1f, 0f );

    buttonDistances = new float[PlanetButtons.Length];

    // Spacing is taken from the first two buttons, and the snap targets treat every button as
    // spaced by this distance.
    spaceBetweenPlanets = (int)Mathf.Abs(PlanetButtons[1].GetComponent<RectTransform>().anchoredPosition.x - PlanetButtons[0].GetComponent<RectTransform>().anchoredPosition.x);

  }
  void Update() {
    for(int i = 0; i < PlanetButtons.Length; i++) {
      buttonDistances[i] = Mathf.Abs(SnapPosition.transform.position.x - PlanetButtons[i].transform.position.x);
    }

    float minDistance = Mathf.Min(buttonDistances);

    for(int i = 0; i < PlanetButtons.Length; i++) {
      // On a tie, the last matching index wins.
      if(minDistance == buttonDistances[i]) {
        closestButton = i;
      }
    }

    if(!isDragging) {
      // The target is the index times minus the spacing, e.g. index 2 with a spacing of 300 gives
      // -600.
      MoveTowardsCenter(closestButton * -spaceBetweenPlanets);
    }
  }

  void MoveTowardsCenter(int pos) { 
    // Moving a fraction snapSpeed * deltaTime of the gap each frame gives an easing approach, e.g.
    // 20 at 60 fps closes about a third of the gap per frame.
    float newX = Mathf.Lerp(ScrollPanel.anchoredPosition.x, pos, Time.deltaTime * snapSpeed);
    Vector2 newPosition = new Vector2(newX, ScrollPanel.anchoredPosition.y);

    ScrollPanel.anchoredPosition = newPosition;
  }

  public void BeginDraggingPlanets() {
    isDragging = true;
		AudioManager.Instance.SoundSource.PlayOneShot(swipeSound);
  }
  public void EndDraggingPlanets() {
    isDragging = false;
  }

  public void LoadScene(string sceneName) {
  	// -1 is a value that World.GetCurrentLevel answers with null.
  	LevelSelection.CurrentLevel = -1;
		CameraFade.StartAlphaFade( Color.black, false, 1f, 0f, () => { Application.LoadLevel(sceneName); } );
		AudioManager.Instance.SoundSource.PlayOneShot(backSound);
	}
}
