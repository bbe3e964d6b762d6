/*
 * Handles hits on a Bulbee collider found with GetComponentInParent. The Stay callbacks forward to
 * the Enter callbacks, so the checks repeat on every physics step of contact. Contact with an
 * Ice-state player, or with Water or Poison triggers, disables this collider and kills the Bulbee.
 * Landing on ground during an attack starts the stun, as Bulbee's own collision handler does.
 */
using UnityEngine;

public class BulbeeDamageReg : MonoBehaviour
{
    private Bulbee bulbee;
    

    private void Start()
    {
        bulbee = GetComponentInParent<Bulbee>();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        OnCollisionEnter2D(collision);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag != "Player" && collision.gameObject.tag != "Ground")
        {
            return;
        }

        if (collision.gameObject.tag == "Player" && PlayerControl.instance.currentState == PlayerControl.State.Ice)
        {
            PlayerCamera.Instance.PauseShort();
            // Disabling this collider first stops the Stay callbacks from calling Die again on
            // later steps.
            GetComponent<Collider2D>().enabled = false;
            bulbee.Die();
        }

        if (bulbee.State == Bulbee.BulbeeState.Attacking && collision.gameObject.tag == "Ground")
        {
            bulbee.StopAllCoroutines();
            bulbee.StartCoroutine(bulbee.Recover());
        }
    }
    
    private void OnTriggerStay2D(Collider2D other) {
        OnTriggerEnter2D(other);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag != "Water" && other.gameObject.tag != "Poison") {
            return;
        }
        
        GetComponent<Collider2D>().enabled = false;
        bulbee.Die();
    }
}
