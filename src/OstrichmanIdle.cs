using UnityEngine;

public class OstrichmanIdle : StateMachineBehaviour {

	private Ostrichman ostrichScript;

	/// <summary>
	/// The script reference is cached on first entry and reused on later entries.
	/// </summary>
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// grabbing the script it's attatched to, there is a default char object with a script
		// attatched to it, this way whatever object has this script, will grab the script 
		// attatched to it
		if(!ostrichScript) {
			ostrichScript = animator.GetComponent<Ostrichman>();
		}

		// The coroutine runs on the MonoBehaviour because a StateMachineBehaviour cannot start
		// coroutines.
		ostrichScript.StartCoroutine(ostrichScript.WaitForPlayer());
	}
}
