using UnityEngine;

public class FountainRenew : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Runs every physics step while the player stays inside, so water is added repeatedly, not
	/// once per visit.
	/// </summary>
	void OnTriggerStay2D(Collider2D other){
		if(other.gameObject.tag == "Player"){
			GameObject MainCamera = GameObject.Find ("Main Camera");
			CameraFollow cameraScript = MainCamera.GetComponent<CameraFollow>();
			
			cameraScript.AddWater();
		}
	}
}
