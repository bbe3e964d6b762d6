/*
 * Moves the object along one axis by passing elapsed time, a start coordinate, a signed distance
 * and the duration to Easing functions each frame. The result is written into that axis only, and
 * the other axis keeps its current value. Update chooses the behaviour from animationType: a
 * single leg, legs that reverse, legs replayed from the spawn point, or an outward bounce followed
 * by a linear return. loopTimer counts up as the easing time, while easingTimer counts down from
 * movementDuration to mark the end of a leg, where each mode resets startPoint, sign and the
 * timers its own way.
 */
using UnityEngine;

public class EasingMovement : MonoBehaviour {

	public float movementDuration = 2.0f;
	public MoveDirection moveDirection;
	public AnimType animationType;
	public float moveDistance = 1.0f;

	/// <summary>
	/// Spawn position, used only by LOOP to snap back at the end of every leg.
	/// </summary>
	private Vector2 originalStartPoint;
	/// <summary>
	/// Base coordinate of the current leg; PINGPONG and PUNCHANDRETURN move it to wherever the
	/// previous leg ended.
	/// </summary>
	private Vector2 startPoint;
	private Vector2 easingVector;
	private bool isDone;
	private float easingTimer;
	private float loopTimer;
	/// <summary>
	/// Flips between 1 and -1 at each leg end: in PINGPONG it reverses the distance, and in
	/// PUNCHANDRETURN it picks bounce or linear.
	/// </summary>
	private int sign = 1;

	public enum MoveDirection
	{
		UP, DOWN, LEFT, RIGHT
	};

	public enum AnimType
	{
		ONCE, PINGPONG, LOOP, PUNCHANDRETURN
	}

	void Start() 
	{
		originalStartPoint = transform.position;
		startPoint = transform.position;
		easingVector = new Vector2(0.0f, 0.0f);
		// Starting the countdown at the full duration makes the first leg end after
		// movementDuration seconds.
		easingTimer = movementDuration;
	}
	
	void Update () 
	{
		// Both timers advance every frame in every mode, including after ONCE has finished.
		easingTimer -= Time.deltaTime;
		loopTimer += Time.deltaTime;

		switch (animationType) 
		{
			case AnimType.ONCE:
				if (!isDone)
					{
					switch (moveDirection) 
						{
							case MoveDirection.UP:
								easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, moveDistance, movementDuration);
								// Assigning a Vector2 to the position sets z to 0.
								transform.position = new Vector2(transform.position.x, easingVector.y);
								break;
							case MoveDirection.DOWN:
								easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, -moveDistance, movementDuration);
								transform.position = new Vector2(transform.position.x, easingVector.y);
								break;
							case MoveDirection.LEFT:
								easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, -moveDistance, movementDuration);
								transform.position = new Vector2(easingVector.x, transform.position.y);
								break;
							case MoveDirection.RIGHT:
								easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, moveDistance, movementDuration);
								transform.position = new Vector2(easingVector.x, transform.position.y);
								break;
						}

					// Checked after moving, so the last frame of the leg is still eased; once
					// isDone is set nothing moves again.
					if (easingTimer < 0)
						isDone = true;
					}
			break;

			case AnimType.PINGPONG:

					switch (moveDirection) 
						{
							case MoveDirection.UP:
								easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, (moveDistance * sign), movementDuration);
								transform.position = new Vector2(transform.position.x, easingVector.y);
								break;
							case MoveDirection.DOWN:
								easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, (-moveDistance * sign), movementDuration);
								transform.position = new Vector2(transform.position.x, easingVector.y);
								break;
							case MoveDirection.LEFT:
								easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, (-moveDistance * sign), movementDuration);
								transform.position = new Vector2(easingVector.x, transform.position.y);
								break;
							case MoveDirection.RIGHT:
								easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, (moveDistance * sign), movementDuration);
								transform.position = new Vector2(easingVector.x, transform.position.y);
								break;
						}

						// Example, UP with moveDistance 1 from y 0: the first leg uses change +1
						// from y 0; at its end startPoint becomes the current y and sign becomes
						// -1, so the next leg uses change -1 from there.
						if(easingTimer < 0)
						{
							startPoint = transform.position;
							easingTimer = movementDuration;
							loopTimer = 0;
							sign *= -1;
						}
				break;

			case AnimType.LOOP:
				
					switch (moveDirection) 
						{
							case MoveDirection.UP:
								easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, moveDistance, movementDuration);
								transform.position = new Vector2(transform.position.x, easingVector.y);
								break;
							case MoveDirection.DOWN:
								easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, -moveDistance, movementDuration);
								transform.position = new Vector2(transform.position.x, easingVector.y);
								break;
							case MoveDirection.LEFT:
								easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, -moveDistance, movementDuration);
								transform.position = new Vector2(easingVector.x, transform.position.y);
								break;
							case MoveDirection.RIGHT:
								easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, moveDistance, movementDuration);
								transform.position = new Vector2(easingVector.x, transform.position.y);
								break;
						}
						
						if(easingTimer < 0)
						{
							// startPoint never changes in this mode, so after this snap every leg
							// replays from the same base.
							transform.position = originalStartPoint;
							easingTimer = movementDuration;
							loopTimer = 0;
						}
				break;

			case AnimType.PUNCHANDRETURN:
			
					switch (moveDirection) 
					{
					case MoveDirection.UP:
						// The sign 1 leg is the outward bounce; the sign -1 leg is a linear return
						// using the opposite distance from where the bounce ended.
						if(sign == 1) 
							easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y, moveDistance, movementDuration);
						else if (sign == -1)
							easingVector.y = Easing.Linear(loopTimer, startPoint.y, -moveDistance, movementDuration);
						
						transform.position = new Vector2(transform.position.x, easingVector.y);
						break;
					case MoveDirection.DOWN:
						if(sign == 1)
							easingVector.y = Easing.BounceEaseOut(loopTimer, startPoint.y,  -moveDistance, movementDuration);
						else if (sign == -1) 
							easingVector.y = Easing.Linear(loopTimer, startPoint.y,  moveDistance, movementDuration);
						transform.position = new Vector2(transform.position.x, easingVector.y);
						break;
					case MoveDirection.LEFT:
						if(sign == 1)
							easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x,  -moveDistance, movementDuration);
						else if (sign == -1)
							easingVector.x = Easing.Linear(loopTimer, startPoint.x,  moveDistance, movementDuration);

						transform.position = new Vector2(easingVector.x, transform.position.y);
						break;
					case MoveDirection.RIGHT:
						if(sign == 1)
							easingVector.x = Easing.BounceEaseOut(loopTimer, startPoint.x, moveDistance, movementDuration);
						else if (sign == -1)
							easingVector.x = Easing.Linear(loopTimer, startPoint.x, -moveDistance, movementDuration);
						transform.position = new Vector2(easingVector.x, transform.position.y);
						break;
					}
					
					// Uses the same end-of-leg reset as PINGPONG, so legs alternate between
					// outward bounce and linear return.
					if(easingTimer < 0)
					{
						startPoint = transform.position;
						easingTimer = movementDuration;
						loopTimer = 0;
						sign *= -1;
					}
				break;
		}
	}
}
