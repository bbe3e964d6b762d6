/*
 * Blinks a sprite face with Invoke timers: open for four seconds, then closed for 0.1 s. PainFace
 * cancels pending timers and shows the dead sprite for 0.25 s. Kill leaves the dead sprite
 * showing.
 */
using UnityEngine;

public class Face : MonoBehaviour {
	
	public Sprite closed;
	public Sprite  open;
	public Sprite  dead;

	void Start() {
		Invoke("CloseEyes", 4);
	}

	void CloseEyes() {
		GetComponent<SpriteRenderer>().sprite = closed;
		Invoke("OpenEyes", 0.1f);
	}

	void OpenEyes() {
		GetComponent<SpriteRenderer>().sprite = open;
		Invoke("CloseEyes", 4);
	}
	public void PainFace () {
		GetComponent<SpriteRenderer>().sprite = dead;
		CancelInvoke();
		Invoke("OpenEyes", 0.25f);
	}

	public void Kill () {
		GetComponent<SpriteRenderer>().sprite = dead;
		CancelInvoke();
	}
}
