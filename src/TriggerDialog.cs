/*
 * Fades a dialog in and out as objects pass through this trigger, and can swap a friendly cloud
 * for friendBlob. In the Settings level the player counts only through the collider whose
 * Rigidbody2D is its jelly sprite's central point; a FriendlyBlob counts in any level. A
 * FriendlyBlobCloud entering is replaced by friendBlob at its position with a poof effect.
 */
using UnityEngine;

public class TriggerDialog : MonoBehaviour {
    public GameObject Dialog;
    public GameObject friendBlob;
    public GameObject poofEffect;

    private void OnTriggerEnter2D(Collider2D other) {
        // For the settings level;
        if (Application.loadedLevelName == "Settings" && other.gameObject.tag == "Player") {
            GameObject JellyObj = GameObject.FindWithTag("Player");
            if (JellyObj.GetComponent<LiquidMovement>()) {
                // Other Player-tagged rigidbodies are ignored, so the fade starts once; returning
                // also skips the checks below.
                if (other.GetComponent<Rigidbody2D>() != JellyObj.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D) {
                    return;
                }
                
                Dialog.GetComponent<DialogMover>().StartFadeIn();
            }
        }

        if (other.gameObject.tag == "FriendlyBlob") {
            Dialog.GetComponent<DialogMover>().StartFadeIn();
        }

        if (friendBlob) {
            if (other.gameObject.tag == "FriendlyBlobCloud") {
                friendBlob.transform.position = other.transform.position;
                // The blob loses its JumpWaypoints component and gets a negative x scale before it
                // is shown.
                Destroy(friendBlob.GetComponent<JumpWaypoints>());
                Instantiate(poofEffect, other.transform.position, Quaternion.identity);
                friendBlob.transform.localScale = new Vector3(
                    -Mathf.Abs(friendBlob.transform.localScale.x),
                    friendBlob.transform.localScale.y,
                    friendBlob.transform.localScale.z);
                friendBlob.SetActive(true);
                Destroy(other.gameObject);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        // For the settings level;
        if (Application.loadedLevelName == "Settings" && other.gameObject.tag == "Player") {
            GameObject JellyObj = GameObject.FindWithTag("Player");
            if (JellyObj.GetComponent<LiquidMovement>()) {
                // Same central-body filter as on entry, so only that body leaving starts the fade
                // out.
                if (other.GetComponent<Rigidbody2D>() != JellyObj.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D) {
                    return;
                }

                Dialog.GetComponent<DialogMover>().StartFadeOut();
            }
        }

        if (other.gameObject.tag == "FriendlyBlob") {
            Dialog.GetComponent<DialogMover>().StartFadeOut();
        }
    }

}
