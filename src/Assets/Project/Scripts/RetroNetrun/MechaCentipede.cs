/*
 * Turns on segments one at a time. ActivateSegment activates the next segment's object, and
 * ReleaseSegment enables the next segment's ZALNORIA_RNSRider. Each one advances its own index and
 * reschedules itself by name with Invoke after its delay, stopping once every segment is handled.
 */
using UnityEngine;

public class MechaCentipede : MonoBehaviour {
	public ArachnotronControl[] _Segments;
	public float _ActivationDelay;
	public float _ReleaseDelay;

	private int m_nActivationIndex = 0;
	private int m_nReleaseIndex = 0;

	private void ActivateSegment(){
		if (m_nActivationIndex < _Segments.Length) {
			_Segments[m_nActivationIndex].gameObject.SetActive(true);
			m_nActivationIndex++;
			Invoke("ActivateSegment", _ActivationDelay);
		}
	}

	private void ReleaseSegment(){
		if (m_nReleaseIndex < _Segments.Length) {
			_Segments[m_nReleaseIndex].GetComponent<ZALNORIA_RNSRider>().enabled = true;
			m_nReleaseIndex++;
			Invoke("ReleaseSegment", _ReleaseDelay);
		}
	}

	[ContextMenu("Find Segments")]
	private void FindSegments() {
		// Editor menu command that fills the array with all child segments, inactive ones
		// included.
		_Segments = GetComponentsInChildren<ArachnotronControl>(true);
	}
}
