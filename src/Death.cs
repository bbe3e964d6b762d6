/*
 * Runs the player's death and respawn. Die disables controls and hides and freezes the current
 * form. It plays that form's sound, spawns shards or particles, drops any grabbed item, resets
 * CameraFollow.waterAmount to 100 and sets NeedToDie. Update then counts deathTimer down. Once the
 * timer falls below zero, Update calls RespawnPlayer, restores the timer and re-enables the
 * layer-8 collisions that Die turned off.
 */
using UnityEngine;

public class Death : MonoBehaviour {

	public GameObject cloudDeathParticles;

	public float deathTimer = 2f;
	/// <summary>
	/// Holds the inspector value captured at Start, so every death waits the full duration, 2 s by
	/// default.
	/// </summary>
	private float origDeathTimer;
	public bool NeedToDie = false;

	public GameObject iceDeathPartObj;
	public GameObject liquidDeathPartObj;
	public AudioClip liquidDeathSound;
	public AudioClip iceDeathSound;
	public AudioClip cloudDeathSound;

	// Use this for initialization
	void Start () {

		origDeathTimer = deathTimer;

	
	}
	
	// Update is called once per frame
	void Update () {

		if (NeedToDie) {
						// At 60 fps the default 2 s lasts about 120 frames before respawn.
						deathTimer -= Time.deltaTime;
						// After respawn the timer is reset and layer 8 collides again with layers
						// 18, 14, 0 and 2.
						if (deathTimer < 0) {
								Camera.main.GetComponent<CameraFollow>().RespawnPlayer();
								NeedToDie = false;
								// The timer is reset here so the next Die starts from the full
								// duration.
								deathTimer = origDeathTimer;

								Physics2D.IgnoreLayerCollision (18, 8, false);
								Physics2D.IgnoreLayerCollision (14, 8, false);
								Physics2D.IgnoreLayerCollision (0, 8, false);
								Physics2D.IgnoreLayerCollision (2, 8, false);

						}
				}
	
	}

	// avoid the player die seeing arrow patterns...
	void DisableControls ()
	{
	
		// The controller is only disabled when CFInput reports it active; otherwise nothing is
		// done.
		if(CFInput.ControllerActive())
		CFInput.ctrl.DisableController();
	}


	/// <summary>
	/// Expects CameraFollow on the main camera, and Grab on this object for liquid or cloud forms.
	/// Calling it again while dying replays effects but does not restart the timer.
	/// </summary>
	public void Die () {
		
		
		DisableControls();

		//shatter liquid
		if(GetComponent<LiquidMovement>())
		{
			if(liquidDeathSound && Volume.SoundEnabled)
				AudioSource.PlayClipAtPoint (liquidDeathSound, transform.position, 1f);

			// The jelly is snapped onto this object's position, and its central body is made
			// kinematic so it stops moving while hidden.
			GetComponent<LiquidMovement>().m_JellySprite.SetPosition(transform.position,true);
			GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D.isKinematic = true;
			GetComponent<LiquidMovement>().m_JellySprite.GetComponent<Renderer>().enabled = false;

			LiquidDeath();
		}

		//shatter ice
		if(GetComponent<IceMovement>())
		{
			if(iceDeathSound && Volume.SoundEnabled)
				AudioSource.PlayClipAtPoint (iceDeathSound, transform.position, 1f);

			GetComponent<IceMovement>().GetComponent<Renderer>().enabled = false;
			GetComponent<IceMovement>().GetComponent<Rigidbody2D>().isKinematic = true;
			IceDeath();
		}

		//paff, nothing left!
		if(GetComponent<CloudMovement>())
		{
			// The cloud form turns off only layers 0 and 2, but Update restores all four layers
			// regardless.
			Physics2D.IgnoreLayerCollision (0, 8);
			Physics2D.IgnoreLayerCollision (2, 8);

			if(cloudDeathParticles)
				Instantiate (cloudDeathParticles, transform.position, Quaternion.identity);

			if(cloudDeathSound && Volume.SoundEnabled)
				AudioSource.PlayClipAtPoint (cloudDeathSound, transform.position, 1f);

			GetComponent<CloudMovement>().GetComponent<Renderer>().enabled = false;
			GetComponent<CloudMovement>().GetComponent<Rigidbody2D>().isKinematic = true;
		}

		// Ice is excluded here, so an ice death never drops a grabbed item.
		if(GetComponent<LiquidMovement>() || GetComponent<CloudMovement>())
		{
			if(GetComponent<Grab>().hasAlreadyAnObject)
			{
					//drop liquid incase we have something grapped...
					GetComponent<Grab>().DropItemOnStateChange();
			}
		}

		Camera.main.GetComponent<CameraFollow>().waterAmount = 100f;


		NeedToDie = true;

	}


	//Breaks the player to spesific amount and adds spesfic amount of velocity in random dir and torque
	void IceDeath()
	{
		// Eight shards are spawned. The collision calls repeat each pass but have the same effect
		// as calling them once.
		for (int i = 0; i < 8; i++)
		{
			GameObject gb = Instantiate (iceDeathPartObj, transform.position, Quaternion.identity);
			Rigidbody2D rb = gb.GetComponent<Rigidbody2D>();
			Physics2D.IgnoreLayerCollision (18, 8); //tiles
			Physics2D.IgnoreLayerCollision (14, 8); //arrows
			Physics2D.IgnoreLayerCollision (0, 8); //red area
			Physics2D.IgnoreLayerCollision (2, 8); //deadly

			// The integer overload of Random.Range excludes its maximum, so the x push ranges from
			// -15 to 14, the upward push is 50 and the torque ranges from 3 to 49.
			rb.AddForce(new Vector2(Random.Range(-15,15),50));
			rb.AddTorque(Random.Range(3,50));
		}

	}
	/// <summary>
	/// Works the same as IceDeath, using liquidDeathPartObj for the shards.
	/// </summary>
	void LiquidDeath()
	{
		for (int i = 0; i < 8; i++)
		{
			GameObject gb = Instantiate (liquidDeathPartObj, transform.position, Quaternion.identity);
			Rigidbody2D rb = gb.GetComponent<Rigidbody2D>();
			Physics2D.IgnoreLayerCollision (18, 8); //tiles
			Physics2D.IgnoreLayerCollision (14, 8);  //arrows
			Physics2D.IgnoreLayerCollision (0, 8); //red area
			Physics2D.IgnoreLayerCollision (2, 8); //deadly
			rb.AddForce(new Vector2(Random.Range(-15,15),50));
			rb.AddTorque(Random.Range(3,50));
		}

	}

}
