using UnityEngine;

// Rides its object along a ZALNORIA_RNS path, facing the way it goes. The ride's time runs at _Speed units per second
// over the path's length (1 = the whole path) and _PositionCurve turns it into the relative position on the path
// (its wrap modes loop the ride or hold it at the end). Enabling the rider starts it riding.
public class ZALNORIA_RNSRider : MonoBehaviour
{
	public ZALNORIA_RNS _Spline;
	public float _Speed = 1.0f;
	public AnimationCurve _PositionCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	private ZALNORIA_Enums.ERNSRiderState m_eState = ZALNORIA_Enums.ERNSRiderState.STOPPED;
	private float m_fTime;
	private float m_fRelativePosition;
	private Transform m_CoTransform;

	public float RelativePosition
	{
		get { return m_fRelativePosition; }
	}

	public float ClampedRelativePosition
	{
		get { return Mathf.Clamp01(m_fRelativePosition); }
	}

	private void Awake()
	{
		m_CoTransform = transform;
	}

	private void OnEnable()
	{
		Play();
	}

	public void Play()
	{
		m_eState = ZALNORIA_Enums.ERNSRiderState.PLAYING;
	}

	// Stops and goes back to the start of the ride.
	public void Stop()
	{
		m_eState = ZALNORIA_Enums.ERNSRiderState.STOPPED;
		m_fTime = 0.0f;
		m_fRelativePosition = _PositionCurve.Evaluate(0.0f);
	}

	private void Update()
	{
		if (m_eState != ZALNORIA_Enums.ERNSRiderState.PLAYING || _Spline == null)
		{
			return;
		}

		float fLength = _Spline.Length;
		if (fLength > Mathf.Epsilon)
		{
			m_fTime += _Speed * Time.deltaTime / fLength;
		}
		m_fRelativePosition = _PositionCurve.Evaluate(m_fTime);

		float fPos = ClampedRelativePosition;
		Vector3 vPosition = _Spline.GetPosition(fPos);
		Vector3 vDir = (fPos < 0.99f) ? _Spline.GetPosition(fPos + 0.01f) - vPosition : vPosition - _Spline.GetPosition(fPos - 0.01f);
		m_CoTransform.position = vPosition;
		if (vDir.sqrMagnitude > 0.000001f)
		{
			m_CoTransform.rotation = Quaternion.LookRotation(vDir);
		}
	}
}
