using UnityEngine;

public class SnorlaxLookForPlayer : StateMachineBehaviour {

	private SnorlaxTerroristBehavior snorlaxBehavior;
	private Coroutine lookForPlayer;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// grabbing the script it's attatched to, there is a default char object with a script
		// attatched to it, this way whatever object has this script, will grab the script 
		// attatched to it
		if(snorlaxBehavior == null) {
			snorlaxBehavior = animator.GetComponent<SnorlaxTerroristBehavior>();
		}
		// The handle is kept so that leaving the state stops this particular run and not others.
		lookForPlayer = snorlaxBehavior.StartCoroutine(snorlaxBehavior.LookForPlayer());
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		snorlaxBehavior.StopCoroutine(lookForPlayer);
	}
}
