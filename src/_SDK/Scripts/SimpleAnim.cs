/*
 * Bobs the rigidbody's world y between -0.2 and 0.2 at its starting x and z, from a random phase
 * of up to five seconds; Start also shrinks the first child sphere collider to a tenth and makes
 * it solid.
 */
using UnityEngine;

public class SimpleAnim : MonoBehaviour
{
	private float m_fTimer;

	private Rigidbody m_coRigidbody;

	private Rigidbody CoRigidbody
	{
		get
		{
			if (m_coRigidbody == null)
				m_coRigidbody = this.gameObject.GetComponent<Rigidbody>() as Rigidbody;

			return m_coRigidbody;
		}
	}

	private Vector3 m_vPosition;

	void Start()
	{
		m_fTimer = Random.value * 5.0f;
		m_vPosition = CoRigidbody.position;

		SphereCollider result;
		result = GetComponentInChildren<SphereCollider>();
		if (result != null) {
			result.radius *= 0.1f;
			result.isTrigger = false;
		}
	}

	void Update()
	{
		m_fTimer = m_fTimer + Time.deltaTime;
		Vector3 pos = m_vPosition;
		pos.y = Mathf.Sin(m_fTimer) * 0.2f;
		CoRigidbody.MovePosition(pos);
	}
}
