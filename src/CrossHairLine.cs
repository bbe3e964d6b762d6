/*
 * Draws a two-point line every frame from playerPosition to the crosshair position held by Grab.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CrossHairLine : MonoBehaviour {

	[Tooltip("NOTE! there should be same amount of LineRenderer positions in this gameobject.")]
	public Transform playerPosition;
	private LineRenderer lr;
	
	
	// Use this for initialization
	void Start () {
		
		lr = GetComponent<LineRenderer>();

		if(playerPosition == null){

			Debug.LogError("LineRendererPositions: Error, no linkpoints set!");
		}
	}
	
	// Update is called once per frame
	void Update () {

		if(playerPosition == null)return;

		lr.SetPosition(0,playerPosition.position);
		// Grab is looked up each frame on this same object, so that object must carry one.
		lr.SetPosition(1,GetComponent<Grab>().crosshairPosition3D);
		
	}
}
