/*
 * Runs one cutscene step, chosen by the action field. EnableAction starts the matching coroutine:
 * a camera zoom, an object move, a fade with a camera jump, enabling an animator, or a fade-out
 * followed by a scene load. If a clip is assigned, it also plays the clip after soundDelay. Zoom
 * disables the CutscenesManager button on the same object and enables it again when the camera
 * arrives, so that component must be present for zoom actions.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class CutsceneAction : MonoBehaviour {
	public string cutSceneDescription;

	// Zoom parameters

	public float zoomSpeed;
	public GameObject zoomTarget;
	public Vector3 zoomOffset;

	// Move parameters
	public float moveSpeed;
	public GameObject moveTarget;
	public Vector3 moveDestination;

	// Fade parameters
	private bool fadedIn;
	public float fadeTime, fadeDelay;
	public Vector3 fadeDestination;

	// Animation paramenters
	public Animator animation;

	// Sound parameters
	public AudioClip sound;
	public float soundDelay;

	// NextScene parameters
	public string nextScene;

	public enum Actions {
		NotAssigned,
		Zoom,
		Move,
		Fade,
		StartAnimation,
		NextScene
	};
	public Actions action;

	[HideInInspector]
	public bool isRunning;

	//Activate cutscene action
	public void EnableAction() {
		// Coroutines are started by name, so each string must match a method name below.
		// NotAssigned starts nothing, but it still plays the sound and sets isRunning.
		if(action == (Actions.Zoom)) {
			GetComponent<CutscenesManager>().DisableButton();
			StartCoroutine("Zoom");
		} else if(action == (Actions.Move)) {
			StartCoroutine("Move");
		} else if(action == (Actions.Fade)) {
			StartCoroutine("Fade");
		} else if(action == (Actions.StartAnimation)) {
			StartCoroutine("StartAnimation");
		} else if(action == (Actions.NextScene)) {
			StartCoroutine("GoToNextScene");
		}

		if(sound)
			StartCoroutine("PlaySound");

		// Nothing in this class sets isRunning back to false.
		isRunning = true;
	}

	//Zoom to an object
	private IEnumerator Zoom() {
		// Ends on the x distance only, within 0.2 of the target's x plus the offset.
		while(Mathf.Abs(zoomTarget.transform.position.x + zoomOffset.x - Camera.main.transform.position.x) > 0.2f) {
			// Each frame, the lerp closes a fraction deltaTime*zoomSpeed of the remaining gap. At
			// 60 fps with zoomSpeed 3, that is 5% per frame, so the camera eases in and the loop
			// ends once x is within 0.2.
			float x = Mathf.Lerp(Camera.main.transform.position.x, zoomTarget.transform.position.x + zoomOffset.x, Time.deltaTime * zoomSpeed);
			float y = Mathf.Lerp(Camera.main.transform.position.y, zoomTarget.transform.position.y + zoomOffset.y, Time.deltaTime * zoomSpeed);
			float z = Mathf.Lerp(Camera.main.transform.position.z, zoomTarget.transform.position.z + zoomOffset.z, Time.deltaTime * zoomSpeed);

			Camera.main.transform.position = new Vector3(x, y, z);

			yield return null;
		}
		GetComponent<CutscenesManager>().EnableButton();
	}

	//Move an object
	private IEnumerator Move() {
		// Ends within 0.01 of the destination; x, y and z are lerped together.
		while(Vector3.Distance(moveDestination, moveTarget.transform.position) > 0.01f) {
			float x = Mathf.Lerp(moveTarget.transform.position.x, moveDestination.x, Time.deltaTime * moveSpeed);
			float y = Mathf.Lerp(moveTarget.transform.position.y, moveDestination.y, Time.deltaTime * moveSpeed);
			float z = Mathf.Lerp(moveTarget.transform.position.z, moveDestination.z, Time.deltaTime * moveSpeed);

			moveTarget.transform.position = new Vector3(x, y, z);

			yield return null;
		}
	}

	//Fade
	private IEnumerator Fade() {
		//Fade out
		CameraFade.StartAlphaFade(Color.black, false, fadeTime, fadeDelay, () => {
			fadedIn = true;
		});
		while(!fadedIn) {
			yield return null;
		}

		//Change position
		Camera.main.transform.position = fadeDestination;

		//Fade in
		CameraFade.StartAlphaFade(Color.black, true, fadeTime, 0.5f);

		yield return null;
	}

	//Start animation
	private IEnumerator StartAnimation() {
		animation.enabled = true;
		yield return null;
	}

	private IEnumerator GoToNextScene() {
		// Fade out
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, () => {
			Application.LoadLevel(nextScene);
		});
		yield return null;
	}

	private IEnumerator PlaySound() {
		// The clip plays at the world origin after waiting soundDelay seconds.
		yield return new WaitForSeconds(soundDelay);
		AudioSource.PlayClipAtPoint(sound, Vector3.zero);
		yield return null;
	}

}
