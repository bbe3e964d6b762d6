/*
 * Drives the main menu. Start initializes the Soomla store with StoreGoods, shows the app version
 * and fades in from black. Play and ChangeScene fade to black and then load a scene, and the
 * pressedButton latch makes only the first such press on this menu start a transition. Holding
 * Escape quits.
 */
using Soomla;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	private const string TUTORIAL_PLAYED_KEY = "Tutorial_played";

	#region Fields
	[SerializeField]
	private AudioClip clickSound;
	[SerializeField]
	private Text versionText;

	//don't want player to spam menu buttons
	private bool pressedButton = false; 
	#endregion

	#region public method
	// Use this for initialization
	void Start() {
		Soomla.Store.SoomlaStore.Initialize(new StoreGoods());
		versionText.text = "Version " + Application.version;
		CameraFade.StartAlphaFade(Color.black, true, 1f, 0f);
	}

	void Update() {
		if(Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
	}

	public void OnPlayButtonClicked() {
		if(pressedButton)
			return;
		pressedButton = true;

		string nextScene = "PlanetSelection3D";
		// An empty stored flag sends the first play to the tutorial scene Level0. The flag is
		// written before the fade ends, so later plays go to planet selection.
		if(string.IsNullOrEmpty(KeyValueStorage.GetValue(TUTORIAL_PLAYED_KEY))) {
			nextScene = "Level0";
			KeyValueStorage.SetValue(TUTORIAL_PLAYED_KEY, "1");
		}

		AudioManager.Instance.SoundSource.PlayOneShot(clickSound);
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, () => { Application.LoadLevel(nextScene); });
	}

	public void ChangeScene(string sceneName) {
		if(string.IsNullOrEmpty(sceneName)) {
			return;
		}
		// Settings is not part of this latch and can open any number of times.
		if(!pressedButton) {
			CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, () => { Application.LoadLevel(sceneName); });
			pressedButton = true;
			AudioManager.Instance.SoundSource.PlayOneShot(clickSound);
		}
	}

	public void OnSettingsButtonClicked() {
		SettingsScript.ShowSettingsScreen();
		AudioManager.Instance.SoundSource.PlayOneShot(clickSound);
	}
	#endregion
}
