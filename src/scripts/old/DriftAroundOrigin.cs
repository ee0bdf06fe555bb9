/*
 * Eases the local position toward a random point on a sphere of _Radius around the parent's
 * origin, and picks a new point every _MinInterval to _MaxInterval seconds.
 */
using UnityEngine;

/// <summary>
/// Simulates fireflies moving around the air, with local positioning.
/// </summary>
public class DriftAroundOrigin : MonoBehaviour
{
	public float _Radius;
	public float _MinInterval;
	public float _MaxInterval;
	public float _Speed;

	Transform m_CoTransform;
	Vector3 m_vNext;

	void Start()
	{
		m_CoTransform = transform;
		m_vNext = m_CoTransform.localPosition;

		Invoke("NewPosition", Random.Range(_MinInterval,_MaxInterval));
	}

	void Update()
	{
		// _Speed is a per-frame blend factor, so the easing speed depends on frame rate.
		m_CoTransform.localPosition = Vector3.Lerp( m_CoTransform.localPosition, m_vNext, _Speed );
	}

	void NewPosition()
	{
		m_vNext = (Random.onUnitSphere * _Radius);
		Invoke("NewPosition", Random.Range(_MinInterval,_MaxInterval));
	}
}
