using UnityEngine;

public class TextureScroller : MonoBehaviour {

	public float pos;
	public float speed = 0.01f;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		pos -= speed;
		// Wrapping keeps pos in (-1, 0]; the texture repeats every unit, so the step is invisible.
		if(pos < -1f) {
			pos++;
		}
		
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(pos, 0f);
	}
}
