/*
 * Turns off its own camera while an outro or final-boss sequence is on screen and turns it back on
 * when that sequence is hidden. Both sequences' static events feed the same two handlers, and
 * OnDestroy removes them.
 */
using UnityEngine;

public class CollectedCardIntro : MonoBehaviour 
{
	public Camera _Camera;
	public Transform _MovingObject;
	
	void Awake()
	{
		OutroSequence.EventSequenceBecameVisible += EvSequenceBecameVisible;
		OutroSequence.EventSequenceBecameInvisible += EvSequenceBecameInvisible;
		
		FinalBossSequence.EventSequenceBecameVisible += EvSequenceBecameVisible;
		FinalBossSequence.EventSequenceBecameInvisible += EvSequenceBecameInvisible;
	}
	
	void OnDestroy ()
	{
		OutroSequence.EventSequenceBecameVisible -= EvSequenceBecameVisible;
		OutroSequence.EventSequenceBecameInvisible -= EvSequenceBecameInvisible;
		
		FinalBossSequence.EventSequenceBecameVisible -= EvSequenceBecameVisible;
		FinalBossSequence.EventSequenceBecameInvisible -= EvSequenceBecameInvisible;
	}

	void EvSequenceBecameVisible()
	{
		_Camera.enabled = false;
	}

	void EvSequenceBecameInvisible()
	{
		_Camera.enabled = true;
	}
}
