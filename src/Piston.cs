/*
 * Cycles a Rigidbody2D between punching toward pistonLimiter and pulling back. Punch waits
 * waitTime, makes the body dynamic and adds force; PullBack waits for the stroke to end, returns
 * kinematically at one unit per second, then restarts Punch. Update keeps the body on the chosen
 * axis.
 */
using UnityEngine;
using System.Collections;

public class Piston : MonoBehaviour {
	
	[SerializeField]
	private Transform pistonLimiter;
	[SerializeField]
	private float punchForce = 40000f;
	[SerializeField]
	private float waitTime = 3f;

	private Rigidbody2D rigidbody;
	private Collider2D collider;
	private Vector2 direction;
	private Vector3 startPosition;
	private Vector3 pistonLimit;
	private AudioSource audio3D;

	private void Awake()
	{
		rigidbody = GetComponent<Rigidbody2D>();
		collider = GetComponent<Collider2D>();
		audio3D = GetComponent<AudioSource>();
		
		startPosition = transform.position;
		pistonLimit = pistonLimiter.position;
		
		Vector2 movement = (Vector2)(pistonLimit - transform.position);

		// Ties at exactly 45 degrees go to right or left; e.g. a limit offset of (1, 1) gives
		// right.
		if ( Vector2.Angle(Vector2.right, movement) <= 45.0f)
			direction = Vector2.right;
		else if ( Vector2.Angle(Vector2.up, movement) < 45.0f )
			direction = Vector2.up;
		else if ( Vector2.Angle(-Vector2.right, movement) <= 45.0f )
			direction = -Vector2.right;
		else
			direction = -Vector2.up;
	}

	private void Start()
	{
		StartCoroutine(Punch());
	}

	private void Update()
	{
		if(direction.x != 0 && transform.position.y != startPosition.y)
			transform.position = new Vector3(transform.position.x, startPosition.y, 0.0f);
		else if(direction.y != 0 && transform.position.x != startPosition.x)
			transform.position = new Vector3(startPosition.x, transform.position.y, 0.0f);
	}
	
	private IEnumerator Punch()
	{
		float waitTimer=0f;

		while(waitTimer<waitTime)
		{
			yield return null;
			waitTimer+=Time.deltaTime;	
		}

		rigidbody.isKinematic = false;
		rigidbody.AddForce(direction * punchForce);
		audio3D.Play();
		
		// Waiting one physics step lets the force change the velocity before PullBack tests its
		// speed.
		yield return new WaitForFixedUpdate();
		
		StartCoroutine(PullBack());
	}

	private IEnumerator PullBack()
	{
		// The stroke ends once the limit is inside the collider, speed falls to 0.1 or below, or
		// velocity turns more than 45 degrees from the punch direction.
		while(!collider.bounds.Contains(pistonLimit) && rigidbody.velocity.magnitude > .1f 
		      && Vector2.Angle(rigidbody.velocity, direction) < 45.0f)
			yield return new WaitForFixedUpdate();
		
		rigidbody.isKinematic = true;
		
		// Keeps moving back while the start point lies behind; it stops once the start point is
		// reached or passed.
		while(Vector2.Angle(startPosition - transform.position, direction) > 45.0f)
		{
			rigidbody.velocity = direction * -1f;
			yield return new WaitForFixedUpdate();
		}
		
		rigidbody.velocity = Vector2.zero;
		
		StartCoroutine(Punch());
	}
}
