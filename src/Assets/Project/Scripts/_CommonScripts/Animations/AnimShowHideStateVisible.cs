/*
 * On entering this animator state, tells the animator's ObjectAnimatorInOut that showing has
 * ended.
 */
using System;
using UnityEngine;

public class AnimShowHideStateVisible : StateMachineBehaviour {
    public event Action EventEndShowing;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.GetComponent<ObjectAnimatorInOut>().AnimEndShowing();
    }
}
