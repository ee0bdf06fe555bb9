/*
 * Fires rings of evenly spaced bullets over a burst of _Rounds steps. Each ring's start angle
 * comes from sampling _Shape across the burst and scaling the result by _SpreadAngle. The timing
 * matches a burst-and-gap pattern: m_fFireTime spaces the rings, and m_fTimer counts down between
 * bursts, then starts _FireFxSequence or restarts the rounds. Fire() restarts a burst and enables
 * firing. Clip rounds are spent when a burst is restarted, not when it ends.
 */
using UnityEngine;

/// <summary>
/// Multiple bullets fired in 360 degrees over several rounds, with the angle offset of each round taken from a curve
/// </summary>
public class Weapon_HostilePrysznic2 : WeaponHostile
{
    public int _Rounds = 1;
    public int _Bullets;
    public float _Offset;
    public float _StartAngle;
    public UnityEngine.AnimationCurve _Shape;
    public float _FireDeltaTime = 0.1f;
	public float _SpreadAngle = 20f;

	/// <summary>
	/// Gap between bursts, set by SetFireRate; infinity means no automatic restarts.
	/// </summary>
	private float m_fRoundTime = float.PositiveInfinity;
	private float m_fTimer = float.PositiveInfinity;

	private int m_nRound;
    private float m_fFireDelay;
	/// <summary>
	/// Burst length in seconds, used to turn elapsed burst time into a 0–1 curve position.
	/// </summary>
	private float m_fAnimTimeTotal;
	private float m_fAnimTimer;

	protected override void Awake()
	{
		base.Awake();
		//no fx by default
		m_fAnimTimeTotal = _Rounds * _FireDeltaTime;
		EnableParticleFX(false);
	}

	// Use this for initialization
	protected override void Start()
    {
        base.Start();

        m_nRound = _Rounds;
        m_fFireRate = _FireDeltaTime;
		// Fire() enables it when a fire fx sequence is set.
		m_bEnabled = _FireFxSequence == null;
	}

    protected override void LateUpdate()
    {
        float dt = Time.deltaTime;
        m_fFireTime += dt;

        if (m_nMaxClipSize > 0 && m_nCurrentClipSize == 0)
        {
            m_fReloadTimer += Time.deltaTime;
            if (m_fReloadTimer >= m_fClipReloadTime)
            {
                m_fReloadTimer = 0;
                m_nCurrentClipSize = m_nMaxClipSize;
            }
            else
                return;
        }

        if (m_bEnabled && m_fFireTime >= m_fFireRate)
        {
            if (m_nRound > 0 || _Rounds <= 0)
            {
                m_nRound = m_nRound - 1;
                m_fFireTime = 0;

                // Going out of view ends the burst.
                if (IsVisible(false))
                    FireBullet();
                else
                    m_nRound = 0;
            }
        }

        if (m_nRound <= 0)
            EnableParticleFX(false);

        m_fTimer = m_fTimer - dt;
        if (m_fTimer <= 0)
        {
            m_fTimer = m_fRoundTime;
            if (IsVisible(false))
            {
                if (_FireFxSequence)
                {
                    _FireFxSequence.ResetSequence();
                    m_bEnabled = false;
                    // Firing stays off until Fire() is called.
                    m_fTimer = float.PositiveInfinity;
                }
                else
                {
                    ResetRounds();
                    // The clip count drops here, once per restarted burst.
                    m_nCurrentClipSize--;
                    if (animOnFire)
                    {
                        OnFire();
                        SetDelay(m_fFireDelay);
                        // The next burst waits the full gap plus the delay.
                        m_fTimer = m_fRoundTime + m_fFireDelay;
                    }
                }
            }
        }
    }


    public override void SetDelay(float delay)
    {
        base.SetDelay(delay);
        m_fTimer = delay;
        m_fFireDelay = delay;
    }
    public override void SetFireRate(float rate)
    {
        m_fTimer = m_fRoundTime = rate;
    }

    public void ResetRounds()
    {
        m_fFireTime = 0;
        m_nRound = _Rounds;
        // Rewinds curve sampling so each burst traces _Shape from its start.
        m_fAnimTimer = 0;
    }

    public override void Fire()
    {
        base.Fire();
        if (!Detonated)
        {
            m_fTimer = m_fRoundTime;
            ResetRounds();
            m_bEnabled = true;
        }
    }

	private void FireBullet()
	{
		//sfx
		FireSfx();

		//fireball fx
        EnableParticleFX(true);

		//direction
		Quaternion rot = m_COTransform.rotation;
		if (!InheritRotation)
		{
			rot = Quaternion.Euler(0f, 180f, 0f);
		}


		float r = 360f / _Bullets;
        Vector3 offset = Vector3.forward * _Offset;
        // _Rounds 5 and _FireDeltaTime 0.1 give a total of 0.5, so rings sample t = 0, 0.2, 0.4,
        // 0.6, 0.8; the clamp holds t at 1 in endless bursts.
        float t = Mathf.Clamp01(m_fAnimTimer / m_fAnimTimeTotal);
		m_fAnimTimer += _FireDeltaTime;
        // A curve value of 0.5 with _SpreadAngle 20 starts the ring at 100 degrees.
        float degOffs = 90 + (_Shape.Evaluate(t) * _SpreadAngle);
        for(int i = 0; i < _Bullets; i++)
        {
            Quaternion rot2 = Quaternion.Euler(0f, degOffs + r * i, 0f) * rot;
            // Each bullet starts _Offset units out along its own direction, using _BulletSpeed.
            CreateBullet(m_COTransform.position + rot2 * offset, rot2 * Vector3.forward, _BulletSpeed);
		}
    }

	protected override void EvGameOver ()
	{
		base.EvGameOver ();
		EnableParticleFX(false);
	}
}
