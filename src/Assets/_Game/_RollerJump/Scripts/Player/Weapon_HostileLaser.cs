/*
 * Hostile laser driven by a state machine. Idle waits for ClipActive, Fire runs a timer that
 * starts the laser and stops it after _FireTime, and Reload waits for the clip again. A negative
 * m_fFireTime is a pending delay. Each frame in Fire and Reload, the laser transform is projected
 * onto the main plane at the first pivot.
 */
using UnityEngine;

public class Weapon_HostileLaser : WeaponHostile
{
	private enum EState
	{
		Idle = 0,
		Fire,
		Reload
	}

	public ParticleLaser _ParticleLaser;
	public float _FireTime = 2.0f;
	public bool _StopSfxOnDestroy;

    //cheat for harder angles on flamers
    public bool _BarrelAngleCheat;
    public float _BarrelCheatFactor;

	private AudioSource m_CoAudio;
	private Transform m_LaserTransform;

	private bool m_bLaserEnabled;

	private EState m_eState;
	/// <summary>
	/// Only the shown transitions to Fire and Reload assign this, so Idle is just the initial
	/// state.
	/// </summary>
	private EState LaserState
	{
		get
		{
			return m_eState;
		}
		set
		{
			if (m_eState != value)
			{
				m_eState = value;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		m_CoAudio = GetComponent<AudioSource>();
		m_LaserTransform = _ParticleLaser.transform;
	}

	protected override void Start()
	{
		base.Start();

		EnableLaser(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		EnableLaser(false);
	}

	protected override void LateUpdate()
	{
		switch (LaserState)
		{
			case EState.Idle:
				UpdateStateIdle();
				break;
			case EState.Fire:
				UpdateStateFire();
				break;
			case EState.Reload:
				UpdateStateReload();
				break;
		}
	}

	private void UpdateStateFire()
	{
		float fDeltaTime = Time.deltaTime;

		// The timer runs while the laser is off, or once the particle laser reports it is on, so
		// the _FireTime window starts only when the beam actually shows.
		if (_ParticleLaser.LaserEnabled || !m_bLaserEnabled)
		{
			m_fFireTime += fDeltaTime;
		}

		if (!m_bLaserEnabled)
		{
			if (m_fFireTime >= 0)
			{
				if (IsVisible(true))
				{
					m_bLaserEnabled = true;
					
					if (_FireFxSequence)
					{
						_FireFxSequence.ResetSequence();
					}
					else
					{
						Fire();
						OnFire();
					}
				}
				else
				{
					// Off screen, the laser is not started and the timer waits one more fire
					// interval before trying again.
					m_fFireTime = -m_fFireRate;
				}
			}
		}
		else if (_ParticleLaser.LaserEnabled && m_fFireTime >= _FireTime)
		{
			// ResetRounds stays in Fire when the clip is still active; otherwise it switches to
			// Reload.
			ResetRounds();
		}

		m_LaserTransform.position = GameCamera.singleton.GetMainPlanePosition(_FirePivots[0].position);

		Vector3 vForward = m_COTransform.forward;
        if (_BarrelAngleCheat)
        {
            float coefY = vForward.y;
            if (coefY != 0)
            {
                // Example with factor 2 and forward (0.5, -0.2, 0.8): |sin(1) × -0.2| ≈ 0.168 is
                // added, so z becomes about 0.968 before y is flattened.
                vForward.z += Mathf.Abs(Mathf.Sin(vForward.x * _BarrelCheatFactor) * coefY);
            }
            
        }

		// Flattening y keeps the beam in the horizontal plane.
		vForward.y = 0;

		m_LaserTransform.rotation = Quaternion.LookRotation(vForward.normalized);		
	}

	private void UpdateStateIdle()
	{
		if (ClipActive())
		{
			LaserState = EState.Fire;
		}
	}

	private void UpdateStateReload()
	{
		if (ClipActive())
		{
			LaserState = EState.Fire;
		}

		m_LaserTransform.position = GameCamera.singleton.GetMainPlanePosition(_FirePivots[0].position);
	}

	public override void SetDelay(float delay)
	{
		// The delay is stored as a negative timer that counts up to zero.
		m_fFireTime = -delay;
	}

	public override void SetFireRate(float rate)
	{
		m_fFireRate = rate;		
	}

	public void ResetRounds()
	{
		EnableLaser(false);
		
		m_fFireTime = -m_fFireRate;
		if (!ClipActive())
		{
			LaserState = EState.Reload;
		}
	}

	private void EnableLaser(bool enable)
	{
		// Audio plays only when the laser is switched on.
		if (m_CoAudio && enable)
		{
			m_CoAudio.Play();
		}

		if (_ParticleLaser)
		{
			_ParticleLaser.LaserEnabled = enable;
		}

		EnableParticleFX(enable);

		m_bLaserEnabled = enable;
	}

	public override void Fire()
	{
		if (!Detonated)
		{
			EnableLaser(true);
		}

		base.Fire();
	}

	public override void Detonate()
	{
		base.Detonate();

		EnableLaser(false);

		if (_ParticleLaser != null)
		{
			_ParticleLaser.Detonate();
		}

		// Disabling the component stops LateUpdate, so the laser cannot fire again after
		// detonation.
		enabled = false;

		m_COTransform.parent = PoolManager.singleton.transform;

		if (_StopSfxOnDestroy && _SfxFire)
		{
			TSingleton<SfxManager>.singleton.Stop(_SfxFire);
		}
	}

	protected override void EvGameOver()
	{
		EnableLaser(false);
		base.EvGameOver();
	}

	protected override void EvGameCompleted()
	{
		EnableLaser(false);
		base.EvGameCompleted();
	}
}
