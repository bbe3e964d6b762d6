/*
 * Counts csLength down by frame time and, once it drops below zero, fades to black and then loads
 * PlanetSelection3D. isExit stops the fade from starting again.
 */
using UnityEngine;

public class CutsceneExit : MonoBehaviour {
	public float csLength = 10f;
	private bool isExit = false;

	// Update is called once per frame
	void Update() {
		csLength -= Time.deltaTime;
		if(csLength < 0 && !isExit)
			ExitToLevelSelection();
	}

	public void ExitToLevelSelection() {
		isExit = true;
		// Fade out
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, () => {
			Application.LoadLevel("PlanetSelection3D");
		});
	}
}
