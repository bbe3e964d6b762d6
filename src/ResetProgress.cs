using UnityEngine;

public class ResetProgress : MonoBehaviour 
{
	private TouchController touchController;
	
	void Start () 
	{
		if(GetComponent<TouchController>())
		{
			touchController = GetComponent<TouchController>();
		}
		else
		{
			Debug.LogError("Cutscene gameobject needs CF touchcontroller!");
		}
	}
	
	void Update () 
	{
		//fair warning - this is going to reset all your progress
		if(touchController.GetButtonDown("ResetProgress")) 
		{
			// Deletes every PlayerPrefs key, not only level progress, and it cannot be undone.
			PlayerPrefs.DeleteAll();
		}
	}
}
