/*
 * When the stage ends by game over or completion, passes every cloud shifter the arguments 0, 0
 * and _StopTime.
 */
using UnityEngine;

public class CloudLoopStopper : MonoBehaviour {
	public ShiftChangeOverTime[] _CloudShifters;
	public float _StopTime;

	void Start() {
		Stage.EventGameOver += StopCloudsFromLooping;
		Stage.EventStageCompleted += StopCloudsFromLooping;
	}

	void OnDestroy() {
		Stage.EventGameOver -= StopCloudsFromLooping;
		Stage.EventStageCompleted -= StopCloudsFromLooping;
	}

	private void StopCloudsFromLooping() {
		foreach (ShiftChangeOverTime coShifter in _CloudShifters) {
			coShifter.ShiftChangeArgs(new float[] {0, 0, _StopTime});
		}
	}
}
