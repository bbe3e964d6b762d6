/*
 * Restarts the bomberpunk's Patrol coroutine on every entry to this animator state.
 */
using UnityEngine;

public class BomberpunkPatrol : StateMachineBehaviour {
	private BomberpunkBehavior bomberpunk;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (this.bomberpunk == null) {
			this.bomberpunk = animator.GetComponent<BomberpunkBehavior>();
		}
		bomberpunk.StartCoroutine (bomberpunk.Patrol ());
	}

}
