using UnityEngine;

public class FriendPickUp : MonoBehaviour {
	
	bool counted;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Destroys itself after counting, and counted holds it until then, so each friend is counted
	/// once even if several player colliders enter in the same step.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.tag == "Player" && !counted){
			counted = true;
			GameObject MainCamera = GameObject.Find ("Main Camera");
			
			CameraFollow cameraScript = (CameraFollow)MainCamera.GetComponent(typeof(CameraFollow));
			cameraScript.AddFriendPickUp();
			
			Destroy(this.gameObject);
		}
	}
}
