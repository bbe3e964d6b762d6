using UnityEngine;

/// <summary>
/// Eases the title toward targetY and its alpha toward 1. Once the target is reached or passed, it
/// removes only this component and leaves the title.
/// </summary>
public class MainMenuTitleMover : MonoBehaviour
{
	public GameObject title;
	public float targetY;
	public MoveDir moveDir;
	private float currentY;
	private float currentA;
	public float speed = 5.0f;
	private float targetA = 1.0f;
	private Color currentColor;
	
	public enum MoveDir
	{
		DOWN,
		UP
	}
	
	// Use this for initialization
	void Start ()
	{
		currentY = title.transform.position.y;
		currentColor = title.GetComponent<Renderer>().material.color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (moveDir == MoveDir.DOWN)
		{
			if (title.transform.position.y > targetY)
			{
				LerpToPosition();
			}
			else
			{
				Destroy(this);
			}
		}
		else if (moveDir == MoveDir.UP)
		{
			if (title.transform.position.y < targetY)
			{
				LerpToPosition();
			}
			else
			{
				Destroy(this);
			}
		}
	}
	
	void LerpToPosition ()
	{
		// Each frame covers a fixed fraction of the remaining gap. At speed 5 and 60 fps that is
		// about 8%. currentA starts at 0, so the title fades in from transparent.
		currentY = Mathf.Lerp(currentY, targetY, Time.deltaTime * speed);
		// The remaining gap never rounds to zero on its own, so the last bit is closed here.
		if (Mathf.Abs(targetY - currentY) < 0.001f)
			currentY = targetY;
		currentA = Mathf.Lerp(currentA, targetA, Time.deltaTime * speed);
		title.transform.position = new Vector3(title.transform.position.x, currentY, title.transform.position.z);
		title.GetComponent<Renderer>().material.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentA);
	}
}
