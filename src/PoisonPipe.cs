/*
 * Runs a timed spray cycle: two seconds of foam, then either one PoisonBullet from the
 * BulletStartPos child or, without a prefab, particles and audio plus the water collider half a
 * second later. After streamDuration the foam and stream stop, and the collider is disabled half a
 * second later. After breakDuration the cycle restarts while IsLooping is set, and IsSpraying
 * stays true until that break ends.
 */
using UnityEngine;
using System.Collections;

public class PoisonPipe : MonoBehaviour {
	
	public bool IsLooping = true;
	public float streamDuration = 2.0f;
	public float breakDuration = 2.0f;
	private float foamingDuration = 2.0f;
	public GameObject poisonBulletPrefab;
	
	public GameObject water;
	private BoxCollider2D waterCollider;
	private ParticleSystem poisonParticles;
	private ParticleSystem foamParticles;
	public AudioSource audio3D;
	public GameObject foam;
	

	private Transform bulletStartPos;
	private bool isSpraying;

	public bool IsSpraying
	{
		get { return isSpraying; }
	}

	void Awake () 
	{

		if(water != null) {
		waterCollider = water.GetComponent<BoxCollider2D>();
		waterCollider.enabled = false;
		poisonParticles = water.GetComponent<ParticleSystem>();
		}
		foamParticles = foam.GetComponent<ParticleSystem>();
		foamParticles.Stop ();
		// Comparing a UnityEngine.Object with false uses its bool conversion, so this is true when
		// no bullet prefab is assigned.
		if(poisonBulletPrefab == false && poisonParticles.isPlaying) 
		{
			poisonParticles.Stop();
		}
		if(poisonBulletPrefab)
		{
			bulletStartPos = transform.FindChild("BulletStartPos");
		}
	}

	void Start()
	{
		if(IsLooping)
			StartCoroutine("WaterStream");
	}

	public void SprayOnce()
	{
		StartCoroutine("WaterStream");
	}
	
	/// <summary>
	/// With the defaults a full cycle lasts 2 + 0.5 + 2 + 0.5 + 2 = 7 seconds.
	/// </summary>
	private IEnumerator WaterStream() 
	{
		isSpraying = true;
		foamParticles.Play();
		yield return new WaitForSeconds(foamingDuration);

		if(poisonBulletPrefab != null)
		{
			GameObject bullet = Instantiate(poisonBulletPrefab, bulletStartPos.position, Quaternion.identity);
			PoisonBullet script = bullet.GetComponent<PoisonBullet>();
			script.IsReflectable = false;
			// A -90 degree rotation (270 in Euler angles, whichever sign the quaternion is stored with)
			// reverses the bullet.
			if (Mathf.Round(transform.eulerAngles.z) == 270f) {
				script.direction = -1;	
			}
		}
		else
		{
			poisonParticles.Play();
			if(audio3D)
			{
				audio3D.Play();
			}
		}
		yield return new WaitForSeconds(0.5f);
		if (poisonBulletPrefab == null)
		{
			waterCollider.enabled = true;
		}
		yield return new WaitForSeconds(streamDuration);
		foamParticles.Stop ();
		if(poisonBulletPrefab == false && poisonParticles.isPlaying) 
		{
			poisonParticles.Stop();
			if(audio3D)
			{
				audio3D.Stop();
			}
		}
		yield return new WaitForSeconds(0.5f);
		if(poisonBulletPrefab == null)
		{
			waterCollider.enabled = false;
		}
		yield return new WaitForSeconds(breakDuration);
		
		isSpraying = false;
		if(IsLooping)
			StartCoroutine("WaterStream");
	}
}
