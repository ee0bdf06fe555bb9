/*
 * On entering this animator state, tells the animator's ObjectAnimatorInOut that hiding has ended.
 */
using UnityEngine;

public class AnimShowHideStateNotVisible : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.GetComponent<ObjectAnimatorInOut>().AnimEndHiding();
    }
}
