/*
 * Feeds an Animator float with how far the object moved each frame, smoothed, scaled and clamped.
 */
using UnityEngine;

public class AnimatorFloatBySpeed : MonoBehaviour
{
	public string _FloatName;
	public float _SpeedFactor;
	public Vector2 _ClampValues;
	public float _SmoothTime;

	Animator m_CoAnimator;
	Transform m_CoTransform;

	Vector3 m_vLastPos;
	float m_fDist;
	float m_fDistRef;

	// Use this for initialization
	void Start ()
	{
		m_CoTransform = transform;
		m_CoAnimator = GetComponent<Animator>();
		m_vLastPos = m_CoTransform.position;
	}

	// Update is called once per frame
	void LateUpdate()
	{
		// The distance is per frame, not per second, e.g. 0.1 units moved with a factor of 10
		// gives 1 before clamping to the x..y range.
		m_fDist = Mathf.SmoothDamp(m_fDist, Vector3.Magnitude(m_CoTransform.position - m_vLastPos), ref m_fDistRef, _SmoothTime);
		m_CoAnimator.SetFloat(_FloatName, Mathf.Clamp(m_fDist * _SpeedFactor, _ClampValues.x, _ClampValues.y));
		m_vLastPos = m_CoTransform.position;
	}
}
