/*
 * Turns off the whole Animator as soon as its state exits.
 */
using UnityEngine;

public class DisableAnimatorOnStateExit : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        animator.enabled = false;
	}
}
