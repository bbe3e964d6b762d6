/*
 * Plays a picture cutscene when the Player enters this trigger. OnTriggerEnter2D freezes Ice and
 * Cloud player bodies, turns off camera follow and CFInput, shows the SKIP zone, and starts
 * ShowCutscene. ShowCutscene fades each panel in turn. OnGUI draws a black backdrop and the panels
 * side by side, each using its current alpha. The Skip press in Update and the end of ShowCutscene
 * run the same restore steps. Both then fade to NextScene when changeScene is set, or otherwise
 * destroy this object.
 */
using UnityEngine;
using System.Collections;

public class StoryCutscene : MonoBehaviour {

    /// <summary>
    /// These components hold each panel's texture and alpha for OnGUI. They stay disabled, so they
    /// never draw on their own.
    /// </summary>
    public GUITexture[] guiTextures;
    public float fadeDuration = 0.4f;
    public float delayBetweenPics = 1f;

    public float endWaitTime = 4f;

    public Texture2D blackPixel;

    public bool useAutopilot = false;

    public bool changeScene = false;
    public string NextScene;

    TouchController touchController;

    /// <summary>
    /// Only alpha differs between start and end, so a fade changes transparency and never tint.
    /// </summary>
    Color start;
    Color end;

    bool started;
    int numDivs;

    /// <summary>
    /// Set after the first Skip press, so the restore steps run just once.
    /// </summary>
    bool pressedButton = false;

    void Start() {
        start = new Color(1, 1, 1, 0);
        end = new Color(1, 1, 1, 1);

        if (guiTextures.Length < 1) {
            // Destroy takes effect at the end of the frame, so the rest of Start still runs.
            Destroy(gameObject);
        }

        for (int i = 0; i < guiTextures.Length; i++) {
            guiTextures[i].enabled = false;
        }

        foreach (GUITexture gT in guiTextures) {
            gT.color = start;
        }
        numDivs = guiTextures.Length;

        if (GetComponent<TouchController>())
            touchController = GetComponent<TouchController>();
        else
            Debug.LogError("Cutscene gameobject needs CF touchcontroller!");
    }

    void Update() {
        if (!touchController)
            return;

        if (!pressedButton && touchController.GetButtonDown("Skip")) {
            Camera.main.GetComponent<CameraFollow>().enabled = true;
            CFInput.ctrl.enabled = true;
            Camera.main.orthographic = false;

            for (int i = 0; i < guiTextures.Length; i++) {
                guiTextures[i].enabled = false;
            }

            GameObject Player = GameObject.FindWithTag("Player");

            if (Player.GetComponent<LiquidMovement>()) {
            }
            if (Player.GetComponent<IceMovement>()) {
                Player.GetComponent<Rigidbody2D>().isKinematic = false;
            }
            if (Player.GetComponent<CloudMovement>()) {
                Player.GetComponent<Rigidbody2D>().isKinematic = false;
            }

            if (useAutopilot) {
                GameObject AutopilotTrigger = GameObject.Find("AutopilotTrigger");
                if (AutopilotTrigger.GetComponent<Collider2D>().enabled == false) {
                    AutopilotTrigger.GetComponent<Collider2D>().enabled = true;
                }
            }

            if (changeScene) {
                // The scene loads in the fade's completion callback, so in this branch the object
                // is not destroyed here.
                CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => { Application.LoadLevel(NextScene); /* Fade is complete! */ });
            }
            else {
                Destroy(gameObject);
            }

            pressedButton = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.transform.tag == "Player") {
            // Stops the cutscene starting twice, and it is also the flag that lets OnGUI start
            // drawing.
            if (!started) {
                // Forces normal game speed and a 0.02 s physics step (50 steps a second) for the
                // cutscene.
                Time.timeScale = 1f;
                Time.fixedDeltaTime = 0.02f;

                started = true;

                GameObject Player = GameObject.FindWithTag("Player");

                if (Player.GetComponent<LiquidMovement>()) {
                }
                if (Player.GetComponent<IceMovement>()) {
                    // Kinematic keeps the body from being moved by physics while the cutscene
                    // plays.
                    Player.GetComponent<Rigidbody2D>().isKinematic = true;
                }
                if (Player.GetComponent<CloudMovement>()) {
                    Player.GetComponent<Rigidbody2D>().isKinematic = true;
                }

                Camera.main.GetComponent<CameraFollow>().enabled = false;
                CFInput.ctrl.enabled = false;

                touchController.GetZone("SKIP").Enable();
                touchController.GetZone("SKIP").Show();

                Camera.main.orthographic = true;

                StartCoroutine(ShowCutscene());
            }
        }
    }

    IEnumerator FadeIn(GUITexture tex, float duration) {
        float timePassed = 0f;

        // With duration 0.4 and frames of 0.1 s, alpha goes 0.25, 0.5, 0.75, 1. The assignment
        // after the loop then sets exactly 1.
        while (timePassed < duration) {
            timePassed += Time.deltaTime;

            tex.color = Color.Lerp(start, end, timePassed / duration);

            yield return null;
        }

        tex.color = end;

        yield return null;
    }

    void OnGUI() {
        if (!started)
            return;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackPixel);

        // Screen.width and numDivs are both ints, so the division drops the remainder. For 1000
        // pixels and 3 panels, each column is 333 wide and one pixel stays black.
        float divSize = Screen.width / numDivs;

        for (int i = 0; i < guiTextures.Length; i++) {
            float offset = i * divSize;

            // GUI.color tints the draw that follows, so each panel shows with its own fade alpha.
            GUI.color = new Color(1, 1, 1, guiTextures[i].color.a);
            GUI.DrawTexture(new Rect(offset, 0, divSize, Screen.height), guiTextures[i].texture);
        }
    }

    IEnumerator ShowCutscene() {
        // Fades are started without waiting on them, and panels begin 1.4 s apart with the
        // defaults (0.4 + 1). With three panels the run takes 3 × 1.4 + 4 = 8.2 s before the
        // restore steps.
        for (int i = 0; i < guiTextures.Length; i++) {
            StartCoroutine(FadeIn(guiTextures[i], fadeDuration));
            yield return new WaitForSeconds(fadeDuration + delayBetweenPics);
        }

        yield return new WaitForSeconds(endWaitTime);

        Debug.Log("Cutcscene done.");

        GameObject player = GameObject.FindWithTag("Player");

        if (player.GetComponent<LiquidMovement>()) {
        }
        if (player.GetComponent<IceMovement>()) {
            player.GetComponent<Rigidbody2D>().isKinematic = false;
        }
        if (player.GetComponent<CloudMovement>()) {
            player.GetComponent<Rigidbody2D>().isKinematic = false;
        }

        for (int i = 0; i < guiTextures.Length; i++) {
            guiTextures[i].enabled = false;
        }

        // Takes the SKIP zone away again, since the cutscene has ended on its own.
        touchController.GetZone("SKIP").Disable();
        touchController.GetZone("SKIP").Hide();
        Camera.main.GetComponent<CameraFollow>().enabled = true;
        CFInput.ctrl.enabled = true;
        Camera.main.orthographic = false;

        if (useAutopilot) {
            GameObject autopilotTrigger = GameObject.Find("AutopilotTrigger");
            if (autopilotTrigger.GetComponent<Collider2D>().enabled == false) {
                autopilotTrigger.GetComponent<Collider2D>().enabled = true;
            }
        }

        if (changeScene) {
            CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => { Application.LoadLevel(NextScene); /* Fade is complete! */ });
        }
        else {
            Destroy(gameObject);
        }

        yield return null;
    }
}
