/*
 * Switches on named child objects of the animated object: those listed in _EnableOnEnter when the
 * animator state starts, and those in _EnableOnExit when it ends.
 */
using UnityEngine;

public class ActivateObjectOnSMB : StateMachineBehaviour
{
	public string[] _EnableOnEnter;
	public string[] _EnableOnExit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		foreach (string o in _EnableOnEnter) {
			// Each entry is looked up under the animator's own transform by name or path. Both
			// lists only ever activate objects; nothing here deactivates them.
			animator.transform.FindChild (o).gameObject.SetActive(true);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		foreach (string o in _EnableOnExit) {
			animator.transform.FindChild (o).gameObject.SetActive(true); 
		}
	}
}
