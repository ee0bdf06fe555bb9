/*
 * Spins the object by adding a per-second Euler speed to its local angles each frame. In
 * one-random mode it instead applies a single random offset at Start and switches itself off.
 * SetSpeed and SetSpeedLerp let other code change the speed. While a lerp is running, Update takes
 * the speed from the lerp and ignores _RotationSpeed. Calling SetSpeed ends the lerp.
 */
using UnityEngine;

public class RotateLocalEuler : MonoBehaviour
{
	public Vector3 _RotationSpeed;
	public bool _OneRandomRotation;

	private Transform m_CoTransform;
	private Vector3 m_vStartSpeed;
	private Vector3 m_vTargetSpeed;
    private float m_fTimer;
    private float m_fLerpTime;
	private Vector3 m_vSpeed;
	private bool m_bLerp;
	
	private void Start ()
	{
		m_CoTransform = transform;

		// The offset is _RotationSpeed scaled by a random value in [-1, 1]. Disabling the
		// component stops Update, so this offset is the only rotation applied.
		if(_OneRandomRotation)
		{
			m_CoTransform.localEulerAngles += _RotationSpeed * Random.Range(-1f,1f);
			enabled = false;
		}
	}

	private void Update ()
	{        
        if(m_bLerp)
        {
            m_fTimer += Time.deltaTime;
            // The lerp fraction is elapsed time over lerp time, clamped to 1, so the speed stays
            // at the target once the time has passed. With a start of 0, a target of (0,90,0) and
            // 2 s, the speed is (0,45,0) after 1 s.
            float fLerp = Mathf.Clamp01(m_fTimer/m_fLerpTime);
			m_vSpeed = Vector3.Lerp(m_vStartSpeed, m_vTargetSpeed, fLerp);
        }
        else
        {
			m_vSpeed = _RotationSpeed;
        }
		
		m_CoTransform.localEulerAngles += m_vSpeed * Time.deltaTime;
	}

	public void SetSpeed(Vector3 newSpeed)
	{
		m_bLerp = false;
		_RotationSpeed = newSpeed;
	}

	/// <summary>
	/// Reads elements 0, 1 and 2 as x, y and z, so the array needs at least three entries.
	/// </summary>
	public void SetSpeed(float[] newSpeed)
	{
		m_bLerp = false;
		_RotationSpeed = new Vector3(newSpeed[0], newSpeed[1], newSpeed[2]);
	}

	public void SetSpeedLerp(Vector3 vStartSpeed, Vector3 vTargetSpeed, float fLerpTime)
    {
		// Lerp times of 0.01 s or less skip the ramp and jump straight to the target speed.
		if(fLerpTime > 0.01f)
        {
            m_bLerp = true;
			m_vSpeed = m_vStartSpeed = vStartSpeed;
			m_vTargetSpeed = vTargetSpeed;
            m_fLerpTime = fLerpTime;
            m_fTimer = 0f;
        }
        else
        {
			SetSpeed(vTargetSpeed);
        }
    }
}
