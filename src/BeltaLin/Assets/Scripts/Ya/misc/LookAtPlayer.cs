/*
 * OnEnable picks the target and listens for the dummy: a spawned dummy becomes the target, a
 * despawn asks Player again, and Update retries the lookup while none is found.
 */
using UnityEngine;

// Turns its transform, smoothly, to face the player's ship (or the dummy that stands in for it) while enabled.
public class LookAtPlayer : MonoBehaviour
{
	public float _TurnSpeed = 5.0f;

	private Transform m_CoTransform;
	private Transform m_Target;

	private void Awake()
	{
		m_CoTransform = transform;
	}

	private void OnEnable()
	{
		m_Target = Player.FindPlayerTarget();

		// Removing first keeps a single subscription if OnEnable runs again.
		Player.EventDummySpawned -= EvDummySpawned;
		Player.EventDummySpawned += EvDummySpawned;
		Player.EventDummyDespawned -= EvDummyDespawned;
		Player.EventDummyDespawned += EvDummyDespawned;
	}

	private void OnDisable()
	{
		Player.EventDummySpawned -= EvDummySpawned;
		Player.EventDummyDespawned -= EvDummyDespawned;
	}

	private void Update()
	{
		if (m_Target == null)
		{
			m_Target = Player.FindPlayerTarget();
			if (m_Target == null)
			{
				return;
			}
		}

		Vector3 vDir = m_Target.position - m_CoTransform.position;
		// A near-zero direction gives LookRotation nothing to face, so the turn is skipped.
		if (vDir.sqrMagnitude > 0.0001f)
		{
			Quaternion qTarget = Quaternion.LookRotation(vDir);
			// At speed 5 and 0.02 s per frame, the transform turns a tenth of the remaining angle;
			// a frame over 0.2 s snaps it fully.
			m_CoTransform.rotation = Quaternion.Slerp(m_CoTransform.rotation, qTarget, Mathf.Clamp01(_TurnSpeed * Time.deltaTime));
		}
	}

	private void EvDummySpawned(Transform t)
	{
		m_Target = t;
	}

	private void EvDummyDespawned(Transform t)
	{
		m_Target = Player.FindPlayerTarget();
	}
}
