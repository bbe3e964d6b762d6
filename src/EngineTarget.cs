/*
 * Sets the Animator's IsEnabled flag on this object, either at once in Start or, when needsEngine
 * is set, whenever Engine's OnTriggerTargetObj event names this object.
 */
using UnityEngine;

public class EngineTarget : MonoBehaviour {
	[SerializeField]
	private bool needsEngine;
	protected Animator animator;
	
	protected virtual void Start () 
	{
		animator=GetComponent<Animator>();
			if(needsEngine)
				Engine.OnTriggerTargetObj+=ActivateTask;
			else
				ActivateTask(gameObject);
	}
	
	protected virtual void ActivateTask(GameObject obj, bool activate=true)
	{
		if(obj!=gameObject)
			return;
		animator.SetBool("IsEnabled",activate);
	}
	
	protected virtual void OnDestroy()
	{
		Engine.OnTriggerTargetObj-=ActivateTask;
	}
}
