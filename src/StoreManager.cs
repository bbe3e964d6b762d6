/*
 * Fades the scene in from black on Start. On the first ChangeScene call with a non-empty name, it
 * fades to black and then loads that scene; pressedButton makes every later call do nothing.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour {

	bool pressedButton = false;

	void Start()
	{
		CameraFade.StartAlphaFade( Color.black, true, 1f, 0f );
	}

	public void ChangeScene(string sceneName) {
		if (string.IsNullOrEmpty(sceneName))
			return;

		if (!pressedButton) {
			CameraFade.StartAlphaFade( Color.black, false, 1f, 0f, () => { Application.LoadLevel(sceneName); } );
			pressedButton = true;
		}
	}
}
