/*
 * Nudges local x each frame by a cosine of unscaled elapsed time, so the fog drifts back and
 * forth; it freezes at timeScale 0.
 */
using UnityEngine;

public class MovingFog : MonoBehaviour {

	float x;
	float t;
	float speed= 0.5f;
	float amplitudeX=0.001f;

	void Start () {
		x= transform.localPosition.x;
	}

	void Update () {
		if(Time.timeScale>0)
		{
		t+=Time.deltaTime/Time.timeScale;
		x=amplitudeX*Mathf.Cos(speed*t);

		transform.localPosition+= new Vector3 (x, 0, 0f);
		}
	}
}
