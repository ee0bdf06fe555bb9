// Runge-Kutta 4 integrator of a damped spring pulling a value towards its target:
// x'' = -k (x - target) - b x'. The scalar twin of WindNode.RK4vec.
public class RK4
{
	public float k;		// spring stiffness
	public float b;		// damping

	private float m_fTarget;
	private float m_fPosition;
	private float m_fVelocity;

	public void Reset(float fPosition, float fVelocity)
	{
		m_fPosition = fPosition;
		m_fVelocity = fVelocity;
		m_fTarget = fPosition;
	}

	public void setTarget(float fTarget)
	{
		m_fTarget = fTarget;
	}

	public float getValue()
	{
		return m_fPosition;
	}

	// One RK4 step of dt: the slopes at the start, twice at the middle and at the end, weighted 1-2-2-1.
	public void Update(float dt)
	{
		float fHalf = dt * 0.5f;

		float fDx1 = m_fVelocity;
		float fDv1 = Acceleration(m_fPosition, fDx1);

		float fDx2 = m_fVelocity + fDv1 * fHalf;
		float fDv2 = Acceleration(m_fPosition + fDx1 * fHalf, fDx2);

		float fDx3 = m_fVelocity + fDv2 * fHalf;
		float fDv3 = Acceleration(m_fPosition + fDx2 * fHalf, fDx3);

		float fDx4 = m_fVelocity + fDv3 * dt;
		float fDv4 = Acceleration(m_fPosition + fDx3 * dt, fDx4);

		m_fPosition += (fDx1 + 2.0f * (fDx2 + fDx3) + fDx4) * dt / 6.0f;
		m_fVelocity += (fDv1 + 2.0f * (fDv2 + fDv3) + fDv4) * dt / 6.0f;
	}

	private float Acceleration(float fPosition, float fVelocity)
	{
		return -k * (fPosition - m_fTarget) - b * fVelocity;
	}
}
