/*
 * Passes an activation addressed to this engine on to each of its target objects through the
 * static OnTriggerTargetObj event. It also shows the state on an optional animator, audio source
 * and smoke particles. Each engine subscribes to EngineTrigger.OnActivate in Start and ignores
 * broadcasts that name another game object. It unsubscribes in OnDestroy.
 */
using UnityEngine;

public class Engine : MonoBehaviour
{

	[SerializeField]
	private GameObject[] TargetObjects;
	[SerializeField]
	private GameObject smokeEffect;
	private ParticleSystem smokeParticles;
	protected Animator EngineAnimation;

	public delegate void OnTriggerTarget(GameObject obj, bool activate = true);
	public static event OnTriggerTarget OnTriggerTargetObj;

	protected void Start()
	{
		EngineTrigger.OnActivate += StartThisEngine;
		if (smokeEffect)
		{
			smokeParticles = smokeEffect.GetComponent<ParticleSystem>();
			// On a mirrored engine the smoke's x rotation becomes 540 minus x, the same as 180
			// minus x, so 30 becomes 150.
			if (transform.localScale.x < 0f)
			{
				Vector3 rot = smokeEffect.transform.rotation.eulerAngles;
				smokeEffect.transform.rotation = Quaternion.Euler(540 - rot.x, rot.y, rot.z);
			}
			
		}
		EngineAnimation = GetComponent<Animator>();
	}

	protected void StartThisEngine(GameObject engine, bool activate = true)
	{
		if (engine == gameObject)
		{
			
			ActivateEngine(activate);
		}
	}

	protected void ActivateEngine(bool activate = true)
	{	
		if(OnTriggerTargetObj != null)
		{
			// Raised once per target; each subscriber checks whether the object is its own.
			foreach (GameObject obj in TargetObjects)
			{
				OnTriggerTargetObj(obj, activate);
			}
		}
		

		if (EngineAnimation)
		{
			EngineAnimation.SetBool("IsActive", activate);
		}


		if (GetComponent<AudioSource>())
		{
			// The sound plays both on activation and on deactivation.
			GetComponent<AudioSource>().Play();
		}

		if(smokeEffect)
		{
			if(activate)
				smokeParticles.Play();
			else
				smokeParticles.Stop();
		}
	}

	protected void OnDestroy()
	{
		EngineTrigger.OnActivate -= StartThisEngine;
	}

}
