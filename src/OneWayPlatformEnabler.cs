/*
 * Lets a player body jump up through one-way platforms, and drop down through them, by switching
 * its layer between PlayerLayer and JumpingUpLayer. FixedUpdate reads grounded or jumping state
 * from LiquidMovement or IceMovement. Once the first jump is done and the body is rising, it
 * switches to the pass-through layer, then switches back as soon as height starts to drop. When
 * CanTapDown is set, Update counts dropTimer down while down is held, and CollisionBackOn then
 * opens the pass-through layer for half a second. CanPassThroughPlatforms and LastY carry this
 * state between physics steps.
 */
using UnityEngine;
using System.Collections;

public class OneWayPlatformEnabler : MonoBehaviour {
	public bool CanTapDown;
	public int PlayerLayer = 8;
	public int JumpingUpLayer = 10;
	private bool CanPassThroughPlatforms;
	public float dropTimer = 0.3f;
	private float origDropTimer;
	public bool PlayerGrounded;
	
	/// <summary>
	/// Starting very high makes the first airborne step count as falling, so pass-through can only
	/// turn on from the second airborne step.
	/// </summary>
	float LastY = 10000f;
	
	void Start() {
		SetLayer(PlayerLayer);
		CanPassThroughPlatforms =  false;
		
		origDropTimer = dropTimer;
	}
	
	void Update() {
		if(!CanTapDown)
			return;
		
		bool GoDown = false;
		
		if(CFInput.GetAxisRaw("Vertical") < 0) {
			// Letting go of down does not refill the timer; only CollisionBackOn restores it. With
			// 0.3 at 60 frames per second, about 18 held frames trigger the drop.
			dropTimer -= Time.deltaTime;
			if(dropTimer < 0f) {
				GoDown = true;
			}
		}
		
		
		
		if (GoDown) {
			StartCoroutine(CollisionBackOn());
		}
	}
	
	IEnumerator CollisionBackOn () {
		SetLayer(JumpingUpLayer);
		// For this half second the body sits on the pass-through layer and can fall through
		// platforms below it.
		yield return new WaitForSeconds(0.5f);
		SetLayer(PlayerLayer);

		dropTimer = origDropTimer;
	}
	
	void FixedUpdate () {
		if(gameObject.GetComponent<LiquidMovement>())
			PlayerGrounded = gameObject.GetComponent<LiquidMovement>().isGrounded;
		
		if(gameObject.GetComponent<IceMovement>()) {
			
			bool jumping = false;
			
			jumping = gameObject.GetComponent<IceMovement>().currentlyJumping;
			
			PlayerGrounded = !jumping;
		}
		
		
		
		// While grounded, nothing switches and LastY keeps its last airborne height.
		if(!PlayerGrounded) {
			if(gameObject.transform.position.y < LastY) {
				//falling down
				if(CanPassThroughPlatforms){
					SetLayer(PlayerLayer);
					CanPassThroughPlatforms = false;
				}
			}
			else {
				// Rising alone is not enough: the movement script must report its first jump as
				// done before platforms become passable.
				if(gameObject.GetComponent<LiquidMovement>())
				if(!CanPassThroughPlatforms && gameObject.GetComponent<LiquidMovement>().firstJumpDone) {
					SetLayer(JumpingUpLayer);
					CanPassThroughPlatforms = true;	
				}
				
				if(gameObject.GetComponent<IceMovement>())
				if(!CanPassThroughPlatforms && gameObject.GetComponent<IceMovement>().firstJumpDone) {
					SetLayer(JumpingUpLayer);
					CanPassThroughPlatforms = true;	
				}
			}
			
			LastY = gameObject.transform.position.y;
		}
	}
	
	void SetLayer(int layer) {
		// For soft bodies, each non-dummy reference point gets the layer too, so those points also
		// pass through or collide.
		if(gameObject.GetComponent<JellySprite>()) {
			gameObject.layer = layer;
			JellySprite js = gameObject.GetComponent<JellySprite>();
			foreach (JellySprite.ReferencePoint rp in js.ReferencePoints) {
				if(!rp.IsDummy)
					rp.GameObject.layer = layer;
			}
		}
		else
			gameObject.layer = layer;
	}
}
