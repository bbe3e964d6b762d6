/*
 * A trigger that advances the tutorial when an object tagged Player enters it, then deactivates
 * itself so it fires once.
 */
using UnityEngine;

public class TutorialNextStep : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
			TutorialManager.Instance.MoveNext();
			gameObject.SetActive(false);
        }
    }
}
