/*
 * Moves the jelly-body player through its JellySprite. Each frame it flips the face to the input
 * direction, applies horizontal force with speed caps, and handles a jump plus one double jump. It
 * also squishes the body while down is held on the ground. Water mode uses slower caps, vertical
 * swimming, a weaker jump and no double jump. Land mode sets the land speeds each frame. Grounding
 * comes from three downward linecasts that are updated after horizontal movement, so movement uses
 * the previous frame's grounding. GetVelo must run before Start for the carried-over push to
 * apply.
 */
using UnityEngine;

public class LiquidMovement : MonoBehaviour {
	
	public bool currentlyJumping = false;
	[HideInInspector]
	public bool firstJumpDone;
	public float movementSpeed = 150f;
	public float facingDirection;
	public float maxSpeedMultiplier = 3.0f;
	public float jumpForce = 300f;
	public bool squishing;
	public bool canFlipFace;
	[HideInInspector]
	public bool canDoubleJump = true;
	public bool waterMovementEnabled;
	private float yScale;
	private float xScale;
	public float currentVelocity;
	private float origJumpForce;
	/// <summary>
	/// Multiplies the horizontal force; 1 leaves it unchanged.
	/// </summary>
	public float moveSlowdownMod = 1f;
	
	private float movementSlowMo;
	
	public bool isGrounded;
	public Transform gndChkRight_start;
	public Transform gndChkMid_start;
	public Transform gndChkLeft_start;
	private Vector3 rightEnd;
	private Vector3 midEnd;
	private Vector3 leftEnd;
	
	/// <summary>
	/// While false, a squished body doesn't spring back to full size.
	/// </summary>
	private bool reformAllowed = true;
	
	public LayerMask m_GroundLayer;
	[HideInInspector]
	public JellySprite m_JellySprite;
	public bool linecastDebugDraw;
	[HideInInspector]
    public bool canMove = true;
	public bool doubleJumpEnabled = true;
	
	private Vector2 startVelo;
	private Vector2 jellyRefPointsLocalScale;
	
	/// <summary>
	/// The squish target is height 0.6 and width 1.25; oldScale 1 is the rest size for both.
	/// </summary>
	private float newScale = 0.6f;
	private float newScaleWidth = 1.25f;
	private float oldScale = 1f;
	public float rayLength = 0.35f;
	
	// Use this for initialization
	void Start () {
		m_JellySprite = GetComponent<JellySprite>();
		// Applies the velocity stored by GetVelo. A previous velocity of (2, 0) becomes a force of
		// (100, 0); without GetVelo the force is zero.
		m_JellySprite.AddForce(new Vector2(startVelo.x,startVelo.y));
		
		facingDirection = 1;
		canFlipFace = true;
		origJumpForce = jumpForce;
		Physics2D.IgnoreLayerCollision(20,8,false);
	}
	
	public void GetVelo(Vector2 prevVelo)
	{
		startVelo = prevVelo * 50f;
	}

	// Update is called once per frame
	void Update ()
	{
		// Time is zero so skip update...
		if (Time.timeScale == 0.0f)
		{
			return;
		}
		
		if(!m_JellySprite)
			return;
		
		// Compensates for slow motion: at a time scale of 0.5, the default 300 becomes 600.
		jumpForce = origJumpForce / Time.timeScale;

		currentVelocity = m_JellySprite.CentralPoint.Body2D.velocity.x;
				
		if(canFlipFace)
		{
			// When movement is locked the face still turns, but facingDirection is left as it was.
			if(canMove == false)
			{
				if(CFInput.GetAxis("Horizontal") < 0 || Input.GetAxis("Horizontal") < 0)
				{
					m_JellySprite.SetFlipHorizontal(true);
				}
				else if(CFInput.GetAxis("Horizontal") > 0 || Input.GetAxis("Horizontal") > 0)
				{
					m_JellySprite.SetFlipHorizontal(false);
				}
			}
			else
			{
				if(CFInput.GetAxis("Horizontal") < 0 || Input.GetAxis("Horizontal") < 0)
				{
					m_JellySprite.SetFlipHorizontal(true);
					facingDirection = -1;
				}
				else if(CFInput.GetAxis("Horizontal") > 0 || Input.GetAxis("Horizontal") > 0)
				{
					m_JellySprite.SetFlipHorizontal(false);
					facingDirection = 1;
				}
			}
		}
    	
		if(canMove == false)
			return;
		
		// Computed before the mode blocks change movementSpeed, so a new speed applies from the
		// next frame. Full right on land at 0.02 s gives 1 × 500 × 1 × 0.02 = 10.
		float liquid_movementSpeed = ((CFInput.GetAxisRaw("Horizontal")) + Input.GetAxisRaw("Horizontal")) * (movementSpeed + movementSlowMo) * moveSlowdownMod * Time.deltaTime;
        		
		if(waterMovementEnabled)
		{
			// Cleared every frame in water, so only grounded jumps work there.
			canDoubleJump = false;
			if(CFInput.GetAxis("Horizontal") != 0 || Input.GetAxis("Horizontal") != 0)
			{
				maxSpeedMultiplier = 1.5f;
				// On ground, force is added only while |vx| ≤ 1.5. In the air each direction is
				// capped separately, so pushing against the motion always works.
				if(isGrounded && currentVelocity <= maxSpeedMultiplier && currentVelocity >= -maxSpeedMultiplier)
        		{
            		m_JellySprite.AddForce(new Vector3(liquid_movementSpeed, 0, 0));
				}
				else if(!isGrounded && currentVelocity >= -maxSpeedMultiplier && liquid_movementSpeed < 0)
				{
					m_JellySprite.AddForce(new Vector3(liquid_movementSpeed, 0, 0));
				}
				else if(!isGrounded && currentVelocity <= maxSpeedMultiplier && liquid_movementSpeed > 0)
				{
					m_JellySprite.AddForce(new Vector3(liquid_movementSpeed, 0, 0));
				}
			}
			
			if(CFInput.GetAxis("Vertical") != 0 || Input.GetAxis("Vertical") != 0)
			{
				if(CFInput.GetAxis("Vertical") < 0 || Input.GetAxis("Vertical") < 0)
				{
					// Down input sets 100 and up sets 300. These stay in movementSpeed, so
					// horizontal swimming uses the last value until land mode resets it to 500.
					movementSpeed = 100f;
				}
				else if(CFInput.GetAxis("Vertical") > 0 || Input.GetAxis("Vertical") > 0)
				{
					movementSpeed = 300f;	
				}
				
				float vertPushDownSpeed = ((CFInput.GetAxis("Vertical")) + Input.GetAxis("Vertical")) * movementSpeed * Time.deltaTime;
					// Vertical swimming adds force only while vertical speed is within ±2 in the
					// pushed direction.
					if(m_JellySprite.CentralPoint.Body2D.velocity.y <= 2.0f && vertPushDownSpeed > 0)
	            	{
						m_JellySprite.AddForce(new Vector3(0, vertPushDownSpeed, 0));
					}
					if(m_JellySprite.CentralPoint.Body2D.velocity.y >= -2.0f && vertPushDownSpeed < 0)
	            	{
						m_JellySprite.AddForce(new Vector3(0, vertPushDownSpeed, 0));
	                }
			}
			
			isGrounded = CheckIfGrounded(linecastDebugDraw);
			
			if (CFInput.GetButtonDown("Jump") || Input.GetButtonDown("Jump"))
        	{
				if(isGrounded)
				{
					if (!firstJumpDone)
					{
						firstJumpDone = true;
					}
					
					// Clears vertical speed and spin and halves horizontal speed on every real
					// point before the jump, so the jump height doesn't depend on a previous fall.
					// Dummy points are skipped.
					foreach(JellySprite.ReferencePoint point in m_JellySprite.ReferencePoints)
					{
						if(!point.IsDummy)
						{					
							point.Body2D.angularVelocity = 0;
							point.Body2D.velocity = new Vector2(point.Body2D.velocity.x/2, 0);
						}
					}
					// A water jump uses 70% of jumpForce.
					m_JellySprite.AddForce(Vector3.up * jumpForce * 0.7f);
					canDoubleJump = false;
				}
				else if(canDoubleJump && doubleJumpEnabled)
				{
					canDoubleJump = false;
					foreach(JellySprite.ReferencePoint point in m_JellySprite.ReferencePoints)
					{
						if(!point.IsDummy)
						{
							point.Body2D.angularVelocity = 0;
							point.Body2D.velocity = new Vector2(point.Body2D.velocity.x/1.5f, 0);
						}
					}
					m_JellySprite.AddForce(Vector3.up * jumpForce * 0.9f);
				}
			}
			
			CheckSquishing();
        	
		}
		else
		{
			CheckSquishing();
			// Restores the land speed and cap every frame, undoing the water values.
			movementSpeed = 500f;
			maxSpeedMultiplier = 3.0f;
			if(CFInput.GetAxis("Horizontal") != 0 || Input.GetAxis("Horizontal") != 0)
			{
				if(isGrounded && currentVelocity <= maxSpeedMultiplier && currentVelocity >= -maxSpeedMultiplier)
        		{
            		m_JellySprite.AddForce(new Vector3(liquid_movementSpeed, 0, 0));
				}
				else if(!isGrounded && currentVelocity >= -maxSpeedMultiplier && liquid_movementSpeed < 0)
				{
					m_JellySprite.AddForce(new Vector3(liquid_movementSpeed, 0, 0));
				}
				else if(!isGrounded && currentVelocity <= maxSpeedMultiplier && liquid_movementSpeed > 0)
				{
					m_JellySprite.AddForce(new Vector3(liquid_movementSpeed, 0, 0));
				}
			}
			
			isGrounded = CheckIfGrounded(linecastDebugDraw);
			if(isGrounded)
			{	
				// Touching ground refills the double jump.
				canDoubleJump = true;
			}
			
			if (CFInput.GetButtonDown("Jump") || Input.GetButtonDown("Jump"))
        	{
				if(isGrounded)
				{
					if (!firstJumpDone)
					{
						firstJumpDone = true;
					}
					
					foreach(JellySprite.ReferencePoint point in m_JellySprite.ReferencePoints)
					{
						if(!point.IsDummy)
						{					
							point.Body2D.angularVelocity = 0;
							point.Body2D.velocity = new Vector2(point.Body2D.velocity.x/2, 0);
						}
					}
					
					m_JellySprite.AddForce(Vector3.up * jumpForce);
					// A grounded jump keeps the double jump available in the air. The double jump
					// divides horizontal speed by 1.5 and uses 90% of jumpForce.
					canDoubleJump = true;
				}
				else if(canDoubleJump && doubleJumpEnabled)
				{
					canDoubleJump = false;
					foreach(JellySprite.ReferencePoint point in m_JellySprite.ReferencePoints)
					{
						if(!point.IsDummy)
						{					
							point.Body2D.angularVelocity = 0;
							point.Body2D.velocity = new Vector2(point.Body2D.velocity.x/1.5f, 0);
						}
					}
					m_JellySprite.AddForce(Vector3.up * jumpForce * 0.9f);
				}
			}
		}
	}
	
	/// <summary>
	/// Holding down past -0.6 on land while grounded eases height toward 0.6 and width toward 1.25
	/// by Lerp with t = 5 × deltaTime. Otherwise it eases both back to 1. At 0.02 s, a height of 1
	/// becomes 1 + (0.6 - 1) × 0.1 = 0.96.
	/// </summary>
	private void CheckSquishing()
	{
		if((CFInput.GetAxis("Vertical") < -0.6f || Input.GetAxis("Vertical") < -0.6f) && !waterMovementEnabled && isGrounded)
        {	
					// Saved so that reforming later can keep the central point's x scale.
					jellyRefPointsLocalScale = m_JellySprite.CentralPoint.transform.localScale;
			            
			        // yScale is recomputed only while taller than the target; once there, the
			        // field keeps its last value.
			        if(transform.localScale.y > newScale)
			        {
			            yScale = Mathf.Lerp(transform.localScale.y, newScale, Time.deltaTime* 5);
						// Snaps to the exact target once both height and width are within 0.01, so
						// the Lerp doesn't creep forever.
						if(yScale - newScale < 0.01 && newScaleWidth - xScale < 0.01)
				        {
				            yScale = newScale;
							xScale = newScaleWidth;
							transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) * xScale, yScale, transform.localScale.z);
						}
			        }
	            	transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
					// Keeps the central point's height in step with the body.
					m_JellySprite.CentralPoint.transform.localScale = new Vector2(jellyRefPointsLocalScale.x, yScale);
					
					// Width is eased on its absolute value and the sign is put back, so a face
					// flipped by a negative x scale stays flipped.
					if(transform.localScale.x > 0)
					{
						xScale = Mathf.Lerp(transform.localScale.x, newScaleWidth, Time.deltaTime* 5);
						transform.localScale = new Vector3(xScale, transform.localScale.y, transform.localScale.z);
					}
					else if (transform.localScale.x < 0)
					{
						xScale = Mathf.Lerp(-transform.localScale.x, newScaleWidth, Time.deltaTime* 5);
						transform.localScale = new Vector3(-xScale, transform.localScale.y, transform.localScale.z);
					}
        }
        else
        {
			
			if(transform.localScale.y < oldScale && reformAllowed)
		        {
		            float reformYScale = Mathf.Lerp(transform.localScale.y, oldScale, Time.deltaTime* 5);
		            
					// Snaps to rest size once both axes are within 0.01 of 1.
					if(oldScale - reformYScale < 0.01 && xScale - oldScale < 0.01)
		            {
		                reformYScale = oldScale;
						xScale = oldScale;
						transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) * xScale, reformYScale, transform.localScale.z);
					}
					transform.localScale = new Vector3(transform.localScale.x, reformYScale, transform.localScale.z);
					// Uses the x scale saved during the last squish; before any squish this is (0,
					// 0).
					m_JellySprite.CentralPoint.transform.localScale = new Vector2(jellyRefPointsLocalScale.x, reformYScale);
			
					if(transform.localScale.x > 0)
					{
						xScale = Mathf.Lerp(transform.localScale.x, oldScale, Time.deltaTime* 5);
						transform.localScale = new Vector3(xScale, transform.localScale.y, transform.localScale.z);
					}
					else if (transform.localScale.x < 0)
					{
						xScale = Mathf.Lerp(-transform.localScale.x, oldScale, Time.deltaTime* 5);
						transform.localScale = new Vector3(-xScale, transform.localScale.y, transform.localScale.z);
					}
		        }
		}
	}
	
	void LateUpdate()
    {
        if (linecastDebugDraw)
        {
            DebugLinecasts();
        }
    }

    void DebugLinecasts()
    {
		// Builds the same three casts as CheckIfGrounded: each start point shifted down by
		// rayLength, drawn green on a hit and red otherwise.
		rightEnd = gndChkRight_start.position;
        midEnd = gndChkMid_start.position;
        leftEnd = gndChkLeft_start.position;
		rightEnd.y -= rayLength;
        midEnd.y -= rayLength;
        leftEnd.y -= rayLength;
		
		bool left = Physics2D.Linecast(gndChkLeft_start.position, leftEnd, m_GroundLayer);
		bool right = Physics2D.Linecast(gndChkRight_start.position, rightEnd, m_GroundLayer);
		bool mid = Physics2D.Linecast(gndChkMid_start.position, midEnd, m_GroundLayer);
		
        if (left)
        {
            Debug.DrawLine(gndChkLeft_start.position, leftEnd, Color.green);
        }
        else
        {
           Debug.DrawLine(gndChkLeft_start.position, leftEnd, Color.red);
        }
		
		if (mid)
        {
            Debug.DrawLine(gndChkMid_start.position, midEnd, Color.green);
        }
        else
        {
           Debug.DrawLine(gndChkMid_start.position, midEnd, Color.red);
        }
        if (right)
        {
            Debug.DrawLine(gndChkRight_start.position, rightEnd, Color.green);
        }
        else
        {
            Debug.DrawLine(gndChkRight_start.position, rightEnd, Color.red);
        }
    }

	
	/// <summary>
	/// Grounded if any one of the left, middle or right casts, each rayLength long, hits
	/// m_GroundLayer.
	/// </summary>
	bool CheckIfGrounded(bool debugEnabled)
	{
		rightEnd = gndChkRight_start.position;
        midEnd = gndChkMid_start.position;
        leftEnd = gndChkLeft_start.position;
		rightEnd.y -= rayLength;
        midEnd.y -= rayLength;
        leftEnd.y -= rayLength;
		
		bool left = Physics2D.Linecast(gndChkLeft_start.position, leftEnd, m_GroundLayer);
		bool right = Physics2D.Linecast(gndChkRight_start.position, rightEnd, m_GroundLayer);
		bool mid = Physics2D.Linecast(gndChkMid_start.position, midEnd, m_GroundLayer);
		
        if (left || mid  || right)
        {
            return true;
        }
        else
        {
            return false;
        }
	}
	
	
	void OnJellyCollisionStay2D(JellySprite.JellyCollision2D col)
	{	
		// Touching an object tagged "Button" clears currentlyJumping.
		if(col.Collision2D.transform.gameObject.tag == "Button")
		{
			currentlyJumping = false;
		}
	}
	/// <summary>
	/// Blocks the spring-back to full size in CheckSquishing until ReformAllow is called.
	/// </summary>
	public void ReformDeny()
	{	
		reformAllowed = false;
	}
	public void ReformAllow()
	{	
		reformAllowed = true;
	}
}
