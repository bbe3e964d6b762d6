using UnityEngine;

/// <summary>
/// Piston that detects its axis and direction from a "PistonLimit" child; up, left and right
/// pistons punch with a force, while a downward one only drops under gravity and turns on its
/// damage area.
/// </summary>
public class PistonNew : MonoBehaviour {
	
	[Tooltip("How fast piston returns")]
	public float returnSpeed = 1f;	
	[Tooltip("If Piston moves up, left or right. Use this to control how hard it punches. If it drops down, this is not used.")]
	public int punchForce = 40000;

	private bool vertical=true;
	private bool droppingPiston = false;
	private bool canHurtPlayer = false;
	private Vector3 startPosition;
	/// <summary>
	/// Uses keypad numbering: 8 up, 2 down, 4 left, 6 right, and -1 before setup, which keeps
	/// FixedUpdate idle.
	/// </summary>
	private int movingDir = -1;
	private Rigidbody2D rb;
	private BoxCollider2D boxCollider2D;
	private Vector2 pistonLimit = new Vector2(0,0);
	
	private GameObject hurtColliderGO;
	private bool canPunch;
	private bool canMoveBack;
	private float punchTimer=3f;

	void Start () {
		
		//Get the attached odject with the name 'PistonLimit'
		Transform limitGO = transform.FindChild("PistonLimit");
		if( limitGO )
			pistonLimit = new Vector2( limitGO.position.x, limitGO.position.y );
		else
			Debug.LogError("ERROR: Cant find 'PistonLimit' child gameobject for Piston!");

		rb = transform.GetComponent<Rigidbody2D>();
		if(rb==null)
			Debug.LogError("ERROR: Piston needs a RigidBody2D!");
		boxCollider2D = transform.GetComponent<BoxCollider2D>();
		if(boxCollider2D==null)
			Debug.LogError("ERROR: Piston needs a BoxCollider2D!");
		hurtColliderGO = transform.FindChild("DamageArea").gameObject;
		if(hurtColliderGO==null)
			Debug.LogError("ERROR: Cant find 'DamageArea' child gameobject for Piston!");

		//Save start Position
		startPosition = transform.position;
		
		//Check if vertical or not
		float distanceX = Mathf.Abs( transform.position.x - pistonLimit.x );
		float distanceY = Mathf.Abs( transform.position.y - pistonLimit.y );
	
		// An exact diagonal, or a limit at the start point, counts as horizontal.
		vertical = distanceY > distanceX ? true : false;
		
		if(vertical)
		{
			// A vertical piston whose limit is level with it counts as moving down.
			movingDir = pistonLimit.y > transform.position.y ? 8 : 2; //8 = UP, 2 = DOWN
		}
		else
		{
			movingDir = pistonLimit.x < transform.position.x ? 4 : 6; //4 = LEFT, 6 = RIGHT
		}
		//If direction is not down, set boolean. (We can only get hurt if we drop down from the top)	
		if(movingDir==8 || movingDir == 4 || movingDir == 6)
		{
			canPunch = true;
		}
		else
		{
			// A dropping piston never sets canPunch here, so it only drops again after it returns.
			droppingPiston = true;
		}
	}

	private void MoveBack()
	{
		//The piston cannot hurt the player when returning
		canHurtPlayer=false;
		
		//Set the piston to be kinematic so that we can move it back
		rb.isKinematic = true;
				
		// MoveTowards moves at most returnSpeed * deltaTime per step and stops exactly on
		// startPosition, so the equality check below does succeed.
		transform.position = Vector2.MoveTowards(transform.position, startPosition, Time.deltaTime * returnSpeed);
				
		if(transform.position == startPosition)
		{
			canMoveBack=false;
			canPunch=true;
		}
	}

	private void DoPunch()
	{
		if(movingDir==8)//UP
		{
			rb.AddForce(Vector2.up * punchForce);
		}
		else if(movingDir==4)//LEFT
		{
			rb.AddForce(-Vector2.right * punchForce);
		}
		else if(movingDir == 6)//RIGHT
		{
			rb.AddForce(Vector2.right * punchForce);
		}

		//If we are dropping the piston, we just make the piston able to hurt the player
		if(droppingPiston)
		{
			// Only the dropping piston turns on the damage area; punching pistons never do.
			canHurtPlayer=true;
		}
	}
	
	void FixedUpdate () {
	
		if(movingDir==-1)
			return;

		if(canMoveBack)
		{
			MoveBack();
		}
		if(canPunch)
		{
			// punchTimer keeps the piston held kinematic for 3 seconds before each release.
			punchTimer-=Time.deltaTime;
			//set piston to kinematic (not affected by physics) so that we can swing it up in the air
			rb.isKinematic = true;
			if(punchTimer<0)
			{
				//"Punch" by making the piston object non-kinematic and adding force to it. Let gravity affect it and fall.
				rb.isKinematic = false;
				DoPunch();
				canPunch=false;
				punchTimer=3f;
			}

		}

		//If we are at the limit, set the velocity to zero. If we are dropping, also set the piston to kinematic after this.
		if(boxCollider2D.bounds.SqrDistance(pistonLimit) < 0.1f)
		{
			if(droppingPiston)
				rb.isKinematic = true;
			rb.velocity = Vector3.zero;
			canMoveBack=true;
		}

		//Hurt area is so we can punch the player, not give damage all the time.
		if(canHurtPlayer)
		{
			if(!hurtColliderGO.activeSelf)
				hurtColliderGO.SetActive(true);
		}
		else
		{
			if(hurtColliderGO.activeSelf)
				hurtColliderGO.SetActive(false);
		}
	}
	
	private void LateUpdate()
	{
		//"Don't move the piston on x (vertical) or y (horizontal) depending on if it's vertical or horizontal.
		//This prevents it to collide into x-axis.
		if(!droppingPiston)
		{
			if (vertical)
			{
				// A vertical punching piston may not drop below its start, which keeps gravity
				// from pulling it under its resting point.
				if (transform.position.y < startPosition.y) 
				{
					transform.position = new Vector3(transform.position.x, startPosition.y, 0);
					rb.velocity = Vector3.zero;
				} 

				transform.position = new Vector3(startPosition.x, transform.position.y, 0);

			}
			else 
			{
				if (movingDir == 4) 
				{
					if (transform.position.x > startPosition.x) 
					{
						transform.position = new Vector3 (startPosition.x, transform.position.y, 0);
					}
				} 
				else if (movingDir == 6) 
				{
					if (transform.position.x < startPosition.x) 
					{
						transform.position = new Vector3 (startPosition.x, transform.position.y, 0);
					}
				}

				transform.position = new Vector3(transform.position.x, startPosition.y, 0);
				// Vertical velocity is cleared each frame, so a horizontal piston does not sag.
				rb.velocity = new Vector3(rb.velocity.x, 0, 0);
			}
		}
		else
		{
			transform.position = new Vector3(startPosition.x, transform.position.y, 0);
		}
	}
}
