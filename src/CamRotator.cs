/*
 * Turns the camera about the z axis around centerPoint by one level step, a full circle divided by
 * numLevels. A horizontal mouse swipe starts a left or right turn. A saved MaxLevel above 1 makes
 * the first Update start one automatic left turn. The turn eases: each frame curAngle moves toward
 * angle and the camera turns by deltaTime times curAngle degrees, until curAngle is within 0.2 of
 * angle.
 */
using UnityEngine;

public class CamRotator : MonoBehaviour
{
	public Transform centerPoint;
	public float treshold;

	Vector2 firstPressPos;
	Vector2 secondPressPos;
	Vector2 currentSwipe;

	bool rotatingLeft;
	bool rotatingRight;

	float angle;
	bool ShowSandbox;

	float curAngle;

	public int numLevels = 1;

	// Use this for initialization
	void Start ()
	{
		// With 0 levels the step below would be 360 divided by zero, which is infinite.
		if (numLevels == 0) {
			Debug.LogError ("CamRotator: numLevels cannot be null! defaulting to 1.");
			numLevels = 1;
		}

		// For example, 4 levels and a treshold of 2 give a step of 92 degrees.
		angle = 360f / numLevels + treshold;
		// MaxLevel falls back to 1 when the key has never been saved, so no automatic turn
		// happens.
		int maxLevel = PlayerPrefs.GetInt ("MaxLevel", 1);
		if (maxLevel > 1) {
			ShowSandbox = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A swipe turns by the treshold extra again, after the sandbox step's fixed 5 degrees.
		if (Swipe ()) {
			angle = 360f / numLevels + treshold;
		}
		// This runs after Swipe, so on that frame its step with the fixed 5 degrees replaces a
		// swipe's step.
		if (ShowSandbox) {
			curAngle = 0f;
			angle = 360f / numLevels + 5f;
			rotatingLeft = true;
			ShowSandbox = false;
		}

		if (rotatingLeft) {
			Rotate (-1);
		}
		if (rotatingRight) {
			Rotate (1);
		}
	}

	void Rotate (int directionToRotate)
	{
		// t is deltaTime times 5, so at 60 fps curAngle covers about 8% of the remaining gap each
		// frame.
		curAngle = Mathf.Lerp (curAngle, angle, Time.deltaTime * 5f);
		Debug.Log ("cur: " + curAngle + " , ang: " + angle);
		if (Mathf.Abs (angle - curAngle) > 0.2f) {
			transform.RotateAround (centerPoint.position, new Vector3 (0f, 0f, directionToRotate), Time.deltaTime * curAngle);
		} else {
			curAngle = angle;
		}
		// Both flags are cleared only after the snap above, which ends any turn in progress.
		if (curAngle == angle) {
			rotatingLeft = false;
			rotatingRight = false;
		}
	}

	bool Swipe ()
	{
		bool swipeMade = false;
		if (Input.GetMouseButtonDown (0)) {
			firstPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
		}
		if (Input.GetMouseButtonUp (0)) {
			secondPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			currentSwipe = new Vector2 (secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			// A zero-length click normalizes to zero, so neither branch below matches.
			currentSwipe.Normalize ();

			// On the unit vector, |y| below 0.5 means the swipe lies within 30 degrees of
			// horizontal.
			if (currentSwipe.x < 0f && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
				Debug.Log ("left swipe");
				rotatingLeft = true;
				swipeMade = true;

				// Restarts the easing from zero for the new turn.
				curAngle = 0f;
			}
			if (currentSwipe.x > 0f && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
				Debug.Log ("right swipe");
				rotatingRight = true;
				swipeMade = true;

				curAngle = 0f;
			}
		}
		return swipeMade;
	}
}
