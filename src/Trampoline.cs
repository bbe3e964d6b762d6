/*
 * Bounces the player jelly, pickables and ice objects that enter its trigger. For the player, it
 * finds the object named JellySprite or its clone, zeroes every non-dummy reference point and adds
 * a jump force. Separate Immune and BoxImmune flags block repeat bounces for immunityTime, and
 * Invoke clears them afterward.
 */
using UnityEngine;

public class Trampoline : MonoBehaviour {

	private GameObject jelly;
	public bool freeJump;

	private bool Immune;
	private bool BoxImmune;

	public float xForce;
	public float yForce;
	public float immunityTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.tag == "Player" && !Immune){
			if(GameObject.Find("JellySprite") || GameObject.Find("JellySprite(Clone)")){
			
				if(GameObject.Find("JellySprite")){jelly = GameObject.Find("JellySprite");}
				else{
					jelly = GameObject.Find("JellySprite(Clone)");
				}
				// Normalizing keeps only the direction; e.g. a velocity of (3, 4) becomes (0.6,
				// 0.8), giving an x force of 90 in freeJump.
				Vector2 moveAx = jelly.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D.velocity;
				moveAx.Normalize();

				// Stopping every non-dummy point means the bounce does not add to the falling
				// speed.
				foreach (JellySprite.ReferencePoint point in (jelly.GetComponent<LiquidMovement>()).m_JellySprite.ReferencePoints){
					if (!point.IsDummy)
					{
						point.Body2D.angularVelocity = 0.0f;
						point.Body2D.velocity = Vector2.zero;
					}
				}	

				if(freeJump){
					jelly.GetComponent<LiquidMovement>().m_JellySprite.AddForce(new Vector2(moveAx.x * 150, yForce), false);
				}
				else{
					// LiquidMovement stays off until DestroyImmunity runs, and canDoubleJump is
					// not restored there.
					jelly.GetComponent<LiquidMovement>().enabled = false;
					jelly.GetComponent<LiquidMovement>().canDoubleJump = false;
					jelly.GetComponent<LiquidMovement>().m_JellySprite.AddForce(new Vector2(xForce, yForce), false);
				}

				Immune = true;
				Invoke("DestroyImmunity", immunityTime);
				
			}
				
		}

			// This check runs independently of the player branch, so an object matching both tests
			// is bounced by both.
			if(other.gameObject.tag == "Pickable" || other.gameObject.name == "Ice" || other.gameObject.name == "Ice(Clone)"){
				if(!BoxImmune){
					Vector2 moveAx;
					moveAx= other.GetComponent<Rigidbody2D>().velocity;
					moveAx.Normalize();
					
					other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					
					if(freeJump){
						other.GetComponent<Rigidbody2D>().AddForce(new Vector2(moveAx.x * 150, yForce));
					}
					else{
						other.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForce, yForce));
					}


					BoxImmune = true;
					Invoke("DestroyBoxImmunity", immunityTime);
				}
			}
		
	}

	void DestroyImmunity () {
		Immune = false;

		// LiquidMovement is re-enabled on the stored jelly reference only if a jelly object is
		// still found by name.
		if(GameObject.Find("JellySprite") || GameObject.Find("JellySprite(Clone)")){
			jelly.GetComponent<LiquidMovement>().enabled = true;
		}
	}

	void DestroyBoxImmunity () {
		BoxImmune = false;
	}
}
