using UnityEngine;

public class CloudOrbiter : MonoBehaviour
{
	public Transform Center;
	public float rotateSpeed = 20f;

	// Use this for initialization
	void Start ()
	{
		// Parenting makes the cloud follow the centre as it moves.
		transform.parent = Center;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!Center)
		{
			return;
		}
		
		RotateAndMove();
	}

	void RotateAndMove()
	{
		transform.RotateAround(Center.position, Vector3.forward, rotateSpeed * Time.deltaTime);
	}
}
