/*
 * Turns the local Euler angles from their starting value to a target over a set time, shaped by a
 * curve, then disables itself; Setup restarts it with new values.
 */
using UnityEngine;

public class AlignLocalEuler : MonoBehaviour
{
	public AnimationCurve _Curve;
	public Vector3 _Target;
	public float _Time;

	Vector3 m_vOriginalEuler;
	float m_fPhase;

	Transform m_CoTransform;

	// Use this for initialization
	void Start ()
	{
		m_CoTransform = transform;
		m_vOriginalEuler = m_CoTransform.localEulerAngles;
	}

	// Update is called once per frame
	void Update ()
	{
		m_fPhase += Time.deltaTime / _Time;
		m_CoTransform.localEulerAngles =
			Vector3.Lerp(m_vOriginalEuler, _Target, _Curve.Evaluate(m_fPhase));

		if (m_fPhase >= 1f)
			enabled = false;
	}

	public void Setup(float[] args)
	{
		m_CoTransform = transform;
		m_vOriginalEuler = m_CoTransform.localEulerAngles;
		m_fPhase = 0f;
		// args needs at least four entries: target x, y and z, then the duration in seconds.
		_Target = new Vector3(args[0], args[1], args[2]);
		_Time = args[3];
		enabled = true;
	}
}
