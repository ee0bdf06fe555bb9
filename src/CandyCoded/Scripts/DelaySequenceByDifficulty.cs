/*
 * Restarts the assigned sequence after a delay chosen by the selected difficulty.
 */
using UnityEngine;

public class DelaySequenceByDifficulty : MonoBehaviour {

	public ZALNORIA_FxSequencer _Sequence;

	public float _NormalDelay;
	public float _HardDelay;
	public float _InsaneDelay;
	public float _NightmareDelay;

	// Use this for initialization
	void Start () {
	
		float[] delays = new float[4] { _NormalDelay, _HardDelay, _InsaneDelay, _NightmareDelay};
		// The index follows the difficulty's integer value in Normal, Hard, Insane, Nightmare
		// order; Invoke finds RunSequence by name, so renaming it breaks the call.
		Invoke("RunSequence", delays[(int)GameSettings.SelectedDifficulty]);

	}

	void RunSequence() 
	{
		// Run sequence
		_Sequence.ResetSequence();
	}
}
