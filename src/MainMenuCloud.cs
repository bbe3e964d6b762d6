/*
 * Moves a cloud rightward at a random speed inside cloudArea. Once it passes the area width plus
 * its own width, it wraps back to x 0 at a random height and picks a new speed.
 */
using UnityEngine;

public class MainMenuCloud : MonoBehaviour {
	[SerializeField]
	private RectTransform cloudArea;
	[SerializeField]
	private int minSpeed = 50;
	[SerializeField]
	private int maxSpeed = 150;

	private RectTransform rectTransform;
	private float speed;

	// Use this for initialization
	void Awake() {
		rectTransform = GetComponent<RectTransform>();
		// The integer Random.Range excludes its maximum, so the default speeds run from 50 to 149.
		speed = Random.Range(minSpeed, maxSpeed);
	}

	// Update is called once per frame
	void Update() {
		Vector2 pos = rectTransform.anchoredPosition;
		rectTransform.anchoredPosition = new Vector3(pos.x + speed * Time.deltaTime, pos.y);
		if(rectTransform.anchoredPosition.x > cloudArea.rect.width + rectTransform.rect.width) {
			// The negative y places the cloud below the anchor, between one cloud height and the
			// area height minus sizeDelta.y.
			rectTransform.anchoredPosition = new Vector3(0f, -Random.Range((int)rectTransform.rect.height, (int)(cloudArea.rect.size.y - cloudArea.sizeDelta.y)));
			speed = Random.Range(minSpeed, maxSpeed);
		}
	}
}
