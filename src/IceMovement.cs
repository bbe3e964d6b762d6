/*
 * Moves a rigid-body player in ice form. Horizontal input applies torque that rolls it, plus a
 * push along the ground while a short downward linecast finds ground, and holding down pushes it
 * downward. In water mode it instead swims: it takes weaker torque and horizontal and vertical
 * forces, and the ground check is skipped. Keyboard and on-screen input are summed, so using both
 * at once doubles the force.
 */
using UnityEngine;

public class IceMovement : MonoBehaviour {

    public float rotForce = 150f;
    public float mSpeed = 50f;
    public float jumpForce = 200f;
    public float pushDownSpeed = 200f;
    private float currentVelocity;
    private float currentAngularV;
	public float maxSpeedMultiplier = 6.0f;
    [HideInInspector]
    public bool currentlyJumping = true;
    [HideInInspector]
    public bool firstJumpDone;
    public bool isGrounded;
    public Transform End1;
    public Transform End2;
    public Transform End3;
    public Transform End4;
    private Vector2 EndMid;
    private float origJumpForce;
    private float origRotForce;
    private float origMSpeed;
    
    public LayerMask m_GroundLayer;

	public bool linecastDebugDraw;
	public bool waterMovementEnabled;
	

    // Use this for initialization
    void Start()
    {
        firstJumpDone = false;
        origJumpForce = jumpForce;
        origRotForce = rotForce;
        origMSpeed = mSpeed;
        // Turns collisions back on between layers 20 and 8.
        Physics2D.IgnoreLayerCollision(20, 8, false);
    }

    // Update is called once per frame
    void Update()
    {

        // Time is zero so skip update...
        if (Time.timeScale == 0.0f)
        {
            return;
        }

        // Scales with slow motion: at a time scale of 0.5, a rotForce of 150 becomes 300, so
        // torque per real second stays about the same.
        jumpForce = origJumpForce / Time.timeScale;
        rotForce = origRotForce / Time.timeScale;
        // Resets the speed each frame, since water mode below overwrites the local copy and not
        // this field.
        mSpeed = origMSpeed;

        currentVelocity = GetComponent<Rigidbody2D>().velocity.x;
        currentAngularV = GetComponent<Rigidbody2D>().angularVelocity;
        
		// The sign is opposite to the movement force, because in 2D positive torque turns
		// counterclockwise. Pressing right gives negative torque and rolls the body to the right.
		float rot = ((-CFInput.GetAxisRaw("Horizontal")) - Input.GetAxisRaw("Horizontal"))  * rotForce * Time.deltaTime;
		float ice_mSpeed = ((CFInput.GetAxisRaw("Horizontal")) + Input.GetAxisRaw("Horizontal")) * mSpeed * Time.deltaTime;
        
		if(waterMovementEnabled)
		{
			// Torque is added only while the spin stays within ±250 degrees per second, which caps
			// how fast it can roll.
			if(currentAngularV <= 250.0f && currentAngularV >=-250.0f)
	        {
	            GetComponent<Rigidbody2D>().AddTorque(rot * 0.06f);
	        }
			
			if(CFInput.GetAxisRaw("Horizontal") != 0 || Input.GetAxis("Horizontal") != 0)
      		{
				if(currentVelocity <= maxSpeedMultiplier && currentVelocity >=-maxSpeedMultiplier)
            	{
                	GetComponent<Rigidbody2D>().AddForce(new Vector3(ice_mSpeed, 0, 0));
				}
			}
			
			if(CFInput.GetAxisRaw("Vertical") != 0 || Input.GetAxis("Vertical") != 0)
      		{
				// Reuses the speed variable as the vertical magnitude: 150 going down and 200
				// going up.
				if(CFInput.GetAxisRaw("Vertical") < 0f || Input.GetAxis("Vertical") < 0f)
				{
					ice_mSpeed = 150;
				}
				else if(CFInput.GetAxisRaw("Vertical") > 0f || Input.GetAxis("Vertical") > 0f)
				{
					ice_mSpeed = 200;	
				}
				
				float vertPushDownSpeed = ((CFInput.GetAxisRaw("Vertical")) + Input.GetAxisRaw("Vertical")) * ice_mSpeed * Time.deltaTime;
					// Each direction is capped separately by the vertical speed, at 2 either way.
					if(GetComponent<Rigidbody2D>().velocity.y <= 2.0f && vertPushDownSpeed > 0)
	            	{
						GetComponent<Rigidbody2D>().AddForce(new Vector3(0, vertPushDownSpeed, 0));
					}
					if(GetComponent<Rigidbody2D>().velocity.y >= -2.0f && vertPushDownSpeed < 0)
	            	{
						GetComponent<Rigidbody2D>().AddForce(new Vector3(0, vertPushDownSpeed, 0));
	                }
			}
      		// Water mode ends here, so isGrounded keeps whatever value it had before entering
      		// water.
      		return;
		}
		
		if(currentAngularV <= 250.0f && currentAngularV >=-250.0f)
        {
            GetComponent<Rigidbody2D>().AddTorque(rot);
        }
        
        isGrounded = CheckIfGrounded(linecastDebugDraw);
        if (isGrounded)
        {
			if(CFInput.GetAxisRaw("Horizontal") != 0 || Input.GetAxis("Horizontal") != 0)
      		{
				// Each direction is capped on its own: pushing right stops above +6 but pushing
				// left still works, so the player can always brake.
				if(currentVelocity <= this.maxSpeedMultiplier && ice_mSpeed > 0)
	            {
	                GetComponent<Rigidbody2D>().AddForce(new Vector3(ice_mSpeed, 0, 0));
				}
				if(currentVelocity >=-this.maxSpeedMultiplier && ice_mSpeed < 0)
	            {
	                GetComponent<Rigidbody2D>().AddForce(new Vector3(ice_mSpeed, 0, 0));
				}
			}
		}
        
        // With full down, this gives -1 × 200 × 0.02 = -4 at a 0.02 s frame. It is applied only
        // past -0.6, so a slight tilt doesn't push.
        float pushDown = ((CFInput.GetAxisRaw("Vertical")) + Input.GetAxis("Vertical")) * pushDownSpeed * Time.deltaTime;
        if (CFInput.GetAxisRaw("Vertical") < -0.6f || Input.GetAxis("Vertical") < -0.6f)
        {
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * pushDown);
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
        // Draws the same centre-to-0.55-below cast that CheckIfGrounded uses: green if it hits
        // ground, red if not.
        EndMid = new Vector2(transform.position.x, transform.position.y - 0.55f);
		
		bool mid = Physics2D.Linecast(transform.position, EndMid, m_GroundLayer);
		
        if (mid)
        {
            Debug.DrawLine(transform.position, EndMid, Color.green);
        }
        else
        {
            Debug.DrawLine(transform.position, EndMid, Color.red);
        }
        
    }

    /// <summary>
    /// Grounded means one linecast from the centre down 0.55 units hits a collider on
    /// m_GroundLayer.
    /// </summary>
    bool CheckIfGrounded(bool debugEnabled)
    {
        EndMid = new Vector2(transform.position.x, transform.position.y - 0.55f);
        bool mid = Physics2D.Linecast(transform.position, EndMid, m_GroundLayer);

        if (mid)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
