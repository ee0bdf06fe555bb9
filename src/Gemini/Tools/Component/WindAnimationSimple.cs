/*
 * Tilts one object in response to wind springs, with an optional idle sway on top. Each node
 * announces itself in Awake and OnDestroy so WindManager can reach it. AddSpring queues a delayed,
 * decaying WindSpring. Each frame, Update sums the live springs into a target for a two-axis
 * integrator and applies its output as an Euler tilt over the rotation captured in Start. The
 * component switches itself off once no springs remain and the tilt has settled, unless
 * _IdleAnimation keeps it running. OnDisable restores the captured rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindNode : MonoBehaviour
{
	public bool _IdleAnimation;
	public static event System.Action<WindNode> EventCreated;
	public static event System.Action<WindNode> EventDestroyed;
	private float m_fPhaseStart;
	private Quaternion m_qInitialRotation;
	private Vector3 m_vI;

	private bool m_bSpringActive;
	private List<WindSpring> m_Springs = new List<WindSpring>();
	private Transform m_coTransform;

	private RK4vec m_Integrator = new RK4vec();
	private Transform CoTransform
	{
		get 
		{
			if (m_coTransform == null)
				m_coTransform = transform;
			return m_coTransform;
		}
	}
	private void Start()
	{
		// The cached FastPos is derived from z, and Update compares it against the camera's
		// current value.
		m_nFastPos = TSingleton<GameCamera>.singleton.DistanceToFastPos(CoTransform.position.z);
		// Start runs after the first OnEnable, so the rotation captured here is the base that
		// every later tilt composes onto.
		m_qInitialRotation = CoTransform.rotation;
		// Stays off until a spring arrives, unless idle animation is on.
		Enable( false );
		if ( QualityManager._Selected != null && QualityManager._Selected.AnimatedVegetation == false )
		{
			// Destroying the component raises EventDestroyed, which takes the node off the
			// manager's list.
			UnityEngine.Object.Destroy( this );
		}
	}
	private void OnEnable()
	{
		if ( TSingleton<GameCamera>.IsSingletonCreated )
			m_nFastPos = TSingleton<GameCamera>.singleton.DistanceToFastPos(CoTransform.position.z);

		// A random phase keeps neighbouring nodes from swaying in step.
		m_fPhaseStart = Random.Range( 0.0f, 10.0f);
		// Every re-enable starts the integrator from rest with the same k and b on both axes.
		m_Integrator.Reset();
		m_Integrator.k = 20.0f;
		m_Integrator.b = 10.0f;

		m_Integrator.setTarget( 0.0f );
		Enable( true );
	}
	private void Awake()
	{
		if ( EventCreated != null )
			EventCreated( this );
	}
	private void OnDisable()
	{
		if ( CoTransform != null )
			CoTransform.rotation = m_qInitialRotation;
		Enable( false );
	}
	void OnDestroy()
	{
		if ( EventDestroyed != null )
			EventDestroyed( this );
	}
	public void AddSpring( Vector3 vForward, float fStrength, float fDist, float fDelay )
	{
		// Each spring gets a random cap between 40 and 50 degrees. Strength at or above 1 hits the
		// cap. For example, strength 0.1125 with a cap of 45 gives a target of about 5.06.
		float maxTilt = Random.Range(40.0f, 50.0f);
	    
		m_bSpringActive = true;
		WindSpring spring = new WindSpring();
		spring._Direction = vForward;
		spring._Delay = fDelay;
		spring.Target = Mathf.Min(maxTilt, maxTilt * fStrength );
		m_Springs.Add(spring);
		Enable( true );
	}
	private int m_nFastPos;
	void Update()
	{
		int dFast = TSingleton<GameCamera>.singleton.FastPos - m_nFastPos;
		// Outside this window the node is not updated at all, so its rotation freezes and its
		// springs do not age.
		if ( dFast > 8 ||
			 dFast < -15 )
			return;
		float fDeltaTime = Time.deltaTime;
		Vector3 vTarget = Vector3.zero;
		int nx = 0;
		// The index only advances when no spring was removed, so removing an element never skips
		// the next one.
		while(nx < m_Springs.Count)
		{
			if(!m_Springs[nx].Update(fDeltaTime))
			{
				m_Springs.RemoveAt(nx);
				continue;
			}
			vTarget += m_Springs[nx].GetValue();
			nx++;
		}
		m_Integrator.setTarget( vTarget );
		Quaternion qRot = m_qInitialRotation;
		if ( _IdleAnimation )
		{
		    Vector3 vIdle = Vector3.zero;
		    Vector2 idleSpeed = TSingleton<WindManager>.singleton._IdleWindSpeed;
		    Vector2 idleAmp = TSingleton<WindManager>.singleton._IdleWindAmplitude;
		    // The wave lies in [0, 1] and has a period of 1/speed, so the default x sway runs from
		    // 0 to 2.5 degrees every 2.5 s.
		    vIdle.x = SmoothTriangleWave((m_fPhaseStart + Time.time) * idleSpeed.x) * idleAmp.x;
		    vIdle.z = SmoothTriangleWave((m_fPhaseStart + Time.time) * idleSpeed.y) * idleAmp.y;
		    Quaternion qIdle = Quaternion.Euler(vIdle);
		    qRot *= qIdle;
		}
		if ( m_bSpringActive )
		{
			Vector3 vTilt = m_Integrator.getValue();
			if( m_Springs.Count == 0 )
			{
				// m_vI holds last frame's reading. A change under 0.001 with no springs left
				// counts as settled.
				if ( (m_vI - vTilt).magnitude < 0.001f )
				{
					m_bSpringActive = false;
					Enable( false );
				}
				else
					m_Integrator.Update();
			}
			else
				m_Integrator.Update();
			// The applied tilt is the value read before this frame's integration step.
			m_vI = vTilt;
		}
		if ( _IdleAnimation || m_bSpringActive )
		{
			// Positive x rotates about -Z and positive z rotates about X, so the top leans along
			// the spring direction, away from the wind centre.
			CoTransform.rotation = Quaternion.Euler(m_vI.z, 0.0f, -m_vI.x) * qRot;
		}
	}
	private void RemoveSpring( WindSpring spring )
	{
		m_Springs.Remove(spring);
		if (m_Springs.Count == 0)
		{
			Enable( false );
		}
	}
	private void Enable( bool bEnable )
	{
		// Idle animation keeps the component enabled whatever is requested.
		this.enabled = bEnable || _IdleAnimation;
	}
	private float SmoothCurve(float x)
    {
        // Smoothstep: it eases the range 0 to 1 with zero slope at both ends.
        return x*x*(3.0f - 2.0f*x);
    }
    private float TriangleWave(float x) 
    {
	    // For example, x = 0 gives Repeat(0.5) = 0.5, which maps to 0. x = 0.5 gives Repeat(1) =
	    // 0, which maps to |-1| = 1.
	    return Mathf.Abs(Mathf.Repeat(x + 0.5f,1.0f)*2.0f - 1.0f);
    }
    private float SmoothTriangleWave(float x)
    {
        return SmoothCurve( TriangleWave(x) );
    }
	/// <summary>
	/// Tracks only X and Z with separate RK4 instances. Y stays zero, and Update reads
	/// Time.deltaTime itself.
	/// </summary>
	class RK4vec
	{
		private Vector3 m_vValue;
		RK4 m_IntegratorX = new RK4();
		RK4 m_IntegratorZ = new RK4();
		public float k 
		{
			set
			{
				m_IntegratorX.k = value;
				m_IntegratorZ.k = value;
			}
		}
		public float b
		{
			set
			{
				m_IntegratorX.b = value;
				m_IntegratorZ.b = value;
			}
		}
		public Vector3 getValue()
		{
			return m_vValue;
		}
		public void setTarget( float fTarget )
		{
			m_IntegratorX.setTarget( fTarget );
			m_IntegratorZ.setTarget( fTarget );
		}
		public void setTarget( Vector3 vTarget )
		{
			m_IntegratorX.setTarget( vTarget.x );
			m_IntegratorZ.setTarget( vTarget.z );
		}
		public void Update()
		{
			float dt = Time.deltaTime;
			m_IntegratorX.Update(dt);
			m_IntegratorZ.Update(dt);
			m_vValue.x = m_IntegratorX.getValue();
			m_vValue.z = m_IntegratorZ.getValue();
		}
		public void Reset()
		{
			m_IntegratorX.Reset( 0.0f, 0.0f );
			m_IntegratorZ.Reset( 0.0f, 0.0f );
			m_vValue = Vector3.zero;
		}
	}
    /// <summary>
    /// Waits out its delay and then decays linearly at 30 degrees per second. A target of 5.06
    /// lasts about 0.17 s.
    /// </summary>
    class WindSpring
    {
	    public Vector3 _Direction;
	    public float _Delay;
	    private float m_fTarget;
        private float m_fCurrentTarget;
	    public float Target
	    {
		    set
		    {
			    m_fTarget = value;
                // Setting a target restarts the spring at zero output until its delay has passed.
                m_fCurrentTarget = 0.0f;
		    }
	    }
        public Vector3 GetValue()
	    {
            return _Direction * m_fCurrentTarget;
	    }
	    public bool Update(float fDeltaTime)
	    {
		    if(_Delay > 0.0f)
		    {
			    _Delay -= fDeltaTime;
                m_fCurrentTarget = 0.0f;
			    return true;
		    }
		    m_fTarget -= fDeltaTime * 30.0f;
            m_fCurrentTarget = m_fTarget;
		    // Returning false tells WindNode.Update to drop the spring.
		    return m_fTarget > 0.0f;
	    }
    }
}
