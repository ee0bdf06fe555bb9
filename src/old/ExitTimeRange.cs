/*
 * While the entry bool is set, clears it and fires the exit trigger once the time inside the
 * state's current loop lies strictly between the min and max seconds.
 */
using UnityEngine;

public class ExitTimeRange : StateMachineBehaviour
{
	public string _EntryBool;
	public string _ExitTrigger;
	public float _MinStateTime;
	public float _MaxStateTime;

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( animator.GetBool(_EntryBool) )
		{
			// Keeps only the fractional part so looping states are measured within one cycle: 2.25
			// becomes 0.25.
			float fNomalized = stateInfo.normalizedTime - Mathf.Floor( stateInfo.normalizedTime );
			float fStateTime = fNomalized * stateInfo.length;
			if( fStateTime > _MinStateTime && fStateTime < _MaxStateTime )
			{
				animator.SetBool( _EntryBool, false );
				animator.SetTrigger( _ExitTrigger );
			}
		}
	}
}
