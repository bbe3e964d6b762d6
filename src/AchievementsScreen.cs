/*
 * Fades in from black when the screen starts, and on a button press fades out to black before
 * loading the named scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AchievementsScreen : MonoBehaviour
{
    private bool pressedButton;

    void Start()
    {
        CameraFade.StartAlphaFade(Color.black, true, 1, 0);
    }

    public void ChangeScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName))
            return;

        // pressedButton is never reset, so only the first valid request starts a fade and scene
        // load; later clicks do nothing.
        if (!pressedButton)
        {
            CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => { Application.LoadLevel(sceneName); });
            pressedButton = true;
        }
    }
}
