/*
 * Bobs a named touch-controller zone up and down each frame by shifting its rect vertically along
 * a sine wave.
 */
using UnityEngine;

public class FloatButton : MonoBehaviour {
	float t = 0;
	TouchZone button;
	
	public string buttonName;
	public float ampY = 0.5f, speed = 5;
	
	void Start () {
		if(CFInput.ControllerActive())
		{
			button = CFInput.ctrl.GetZone(buttonName);
		}
	}
	
	void LateUpdate () {
		if(button != null && button.Enabled())
		{
			Rect pos = button.GetRect();
			
			// Time advances only while the zone exists and is enabled, so the wave pauses
			// otherwise.
			t+= Time.deltaTime;
			
			button.SetRect(new Rect(pos.x, pos.y + ampY*Mathf.Sin(speed*t), pos.width, pos.height));
		}
	}
}
