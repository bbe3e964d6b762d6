/*
 * Swaps the player between ice, liquid and cloud forms on button press. Each Transform method
 * spawns the new form's prefab at this position and carries the current velocity over from either
 * a Rigidbody2D or a JellySprite central point. It then retargets CameraFollow through
 * SwitchTarget1, spawns poofEffect and destroys the old object.
 */
using UnityEngine;

public class PlayerTransform : MonoBehaviour
{

	public GameObject icePlayerPrefab;
	public GameObject liquidPlayerPrefab;
	public GameObject cloudPlayerPrefab;
	
	public GameObject poofEffect;
	
	// The zones ICE, LIQUID and CLOUD stand for the buttons that choose the form.
	void Update()
	{
		// Because of else-if, only one transform happens per frame, with Ice taking priority over
		// Liquid and Liquid over Cloud.
		if(CFInput.GetButtonDown("Ice"))
			TransformToIce();
		else if(CFInput.GetButtonDown("Liquid"))
			TransformToLiquid();
		else if(CFInput.GetButtonDown("Cloud"))
			TransformToCloud();
	}
	
	public void TransformToIce()
	{
		
		// Ice keeps the current rotation, while liquid and cloud spawn unrotated.
		GameObject newPrefab = Instantiate (icePlayerPrefab, transform.position, transform.rotation);
		
		// With no Rigidbody2D, velocity is read from this object's JellySprite central point
		// instead.
		if(!GetComponent<Rigidbody2D>())
		newPrefab.GetComponent<Rigidbody2D>().velocity = GetComponent<JellySprite> ().CentralPoint.Body2D.velocity;
		else newPrefab.GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity;
		
		

		
		GameObject cameraObj = Camera.main.gameObject;
		CameraFollow followscript = cameraObj.GetComponent<CameraFollow> ();
		followscript.SwitchTarget1 (newPrefab.transform);
	
		Instantiate (poofEffect, transform.position, transform.rotation);
		
		// Destroy comes last so the old components remain readable above it.
		Destroy (this.gameObject);
		
	}
	
	public void TransformToLiquid()
	{
		
		GameObject newPrefab = Instantiate (liquidPlayerPrefab, transform.position, Quaternion.identity);
		
		// When coming from a jelly (no Rigidbody2D), no velocity is copied.
		if(GetComponent<Rigidbody2D>())
		{
			
			JellySprite refpoints = newPrefab.GetComponent<LiquidMovement>().m_JellySprite;
			// so we will get correct speed messurement from jellysprite...
			if(refpoints.CentralPoint!=null) 
			{
					// If the new jelly has not yet built its central point, the velocity is passed
					// through GetVelo instead.
					newPrefab.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Body2D.velocity = GetComponent<Rigidbody2D> ().velocity;
			}
			else // we are transforming right after recreating...
				newPrefab.GetComponent<LiquidMovement>().GetVelo(GetComponent<Rigidbody2D> ().velocity);
			
		}
		
		
		GameObject cameraObj = Camera.main.gameObject;
		CameraFollow followscript = cameraObj.GetComponent<CameraFollow> ();
		followscript.SwitchTarget1 (newPrefab.transform);
	
		Instantiate (poofEffect, transform.position, transform.rotation);
		Destroy (this.gameObject);
		
	}
	
	public void TransformToCloud()
	{
		
		GameObject newPrefab = Instantiate (cloudPlayerPrefab, transform.position, Quaternion.identity);
		
		
		if(!GetComponent<Rigidbody2D>())
		newPrefab.GetComponent<Rigidbody2D> ().velocity = GetComponent<JellySprite> ().CentralPoint.Body2D.velocity/5;
		else newPrefab.GetComponent<Rigidbody2D> ().velocity = GetComponent<Rigidbody2D> ().velocity/5;
		
		
		GameObject cameraObj = Camera.main.gameObject;
		CameraFollow followscript = cameraObj.GetComponent<CameraFollow> ();
		followscript.SwitchTarget1 (newPrefab.transform);
	
		Instantiate (poofEffect, transform.position, transform.rotation);
		Destroy (this.gameObject);
		
	}
	
}
