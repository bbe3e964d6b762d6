/*
 * Drives a Rigidbody2D back and forth between its spawn point and a point moveDistance along
 * moveDirection by setting its velocity. Speed ramps up linearly for the first half of each leg
 * and down for the second half, and Flip reverses direction and swaps the target.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {

	public MoveDirection moveDirection;
	public float movementDuration = 3.0f;
	public float moveDistance = 1.0f;

	private Rigidbody2D rigidbody;
	private Vector2 direction;
	private Vector2 startPosition;
	private Vector2 endPosition;
	private Vector2 targetPosition;

	private float timer;
	private float acceleration;
	
	public enum MoveDirection
	{
		UP, DOWN, LEFT, RIGHT
	};
	
	void Awake () 
	{
		rigidbody = GetComponent<Rigidbody2D>();

		direction = MoveDirectionToVector(moveDirection);
		
		startPosition = transform.position;
		targetPosition = endPosition = startPosition + direction * moveDistance;

		// Makes the triangular speed profile cover moveDistance, since its area is
		// acceleration·T²/4; e.g. distance 1 and duration 3 give about 0.444.
		acceleration = moveDistance / Mathf.Pow(movementDuration / 2.0f, 2);
	}

	void Update ()
	{
		Vector2 displacement = targetPosition - (Vector2)transform.position;
		timer += Time.deltaTime;
		
		// A leg also ends early if the target is hit exactly or overshot, which shows as the
		// remaining displacement pointing more than 90 degrees from direction.
		if (timer > movementDuration || displacement == Vector2.zero || Vector2.Angle(displacement, direction) > 90.0f)
			Flip();

		rigidbody.velocity = direction * (timer < movementDuration / 2.0 ? timer * acceleration : acceleration * (movementDuration - timer));
	}

	private void Flip()
	{
		timer = 0;
		direction *= -1;
		targetPosition = (targetPosition == startPosition ? endPosition : startPosition);
	}

	private Vector2 MoveDirectionToVector(MoveDirection dir)
	{
		if(dir == MoveDirection.UP)
			return Vector2.up;
		if(dir == MoveDirection.DOWN)
			return -Vector2.up;
		if(dir == MoveDirection.LEFT)
			return -Vector2.right;
		return Vector2.right;
	}
}
