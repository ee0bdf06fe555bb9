/*
 * Fires rings of _Bullets evenly spaced bullets, one ring per step, for _Rounds steps per burst,
 * turning each ring by a further _FireDeltaAngle. LateUpdate runs two timers. m_fFireTime spaces
 * the rings of a burst by m_fFireRate. m_fTimer counts down m_fRoundTime between bursts, then
 * either starts _FireFxSequence and disables firing, or restarts the rounds. Fire() restarts a
 * burst and sets m_bEnabled again. When m_nMaxClipSize is positive, each finished burst spends one
 * clip round, and firing waits while the clip reloads.
 */
using UnityEngine;

/// <summary>
/// Multiple bullets fired in 360 degrees over several rounds, with the bullets between rounds offset by a certain angle.
/// The delay between rounds and the angle offset are set via class members.
/// </summary>
public class Weapon_HostilePrysznic : WeaponHostile
{
    public int _Rounds = 1;
    public int _Bullets;
    public float _Offset;
    public float _FireDeltaTime = 0.1f;
    public float _FireDeltaAngle;

    /// <summary>
    /// Gap between bursts, set by SetFireRate; at infinity m_fTimer never reaches zero, so bursts
    /// don't restart by themselves.
    /// </summary>
    private float m_fRoundTime = float.PositiveInfinity;
    private float m_fTimer = float.PositiveInfinity;

    /// <summary>
    /// Rings left in the burst; with _Rounds &lt;= 0 it keeps falling below zero and the burst
    /// never ends.
    /// </summary>
    private int m_nRound;
    private float m_fFireDelay;
    private float m_fFireAngle;

    protected override  void Awake()
    {
        base.Awake();
		//no fx by default
		EnableParticleFX(false);
    }

    protected override void Start()
    {
        base.Start();

        m_nRound = _Rounds;
        m_fFireRate = _FireDeltaTime;
        // Without a fire fx sequence the weapon starts enabled; with one, it waits for Fire().
        m_bEnabled = _FireFxSequence == null;
    }

    protected override void LateUpdate()
    {
        float dt = Time.deltaTime;
        m_fFireTime += dt;

        // While the clip is empty the rest of the frame is skipped, so the burst countdown also
        // pauses until the reload ends.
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
                // Zeroed rather than reduced by the rate, so extra time from a long frame is
                // dropped.
                m_fFireTime = 0;

                bool visible = IsVisible(false);
                if (visible)
                    FireBullet();
                else
                    m_nRound = 0;

                // One clip round is a whole burst, spent only when its last ring was fired in
                // view.
                if (m_nRound <= 0 && visible && m_nMaxClipSize > 0)
                {
                    m_nCurrentClipSize--;
                    if (m_nCurrentClipSize == 0 && ReloadSequence != null)
                        ReloadSequence.ResetSequence();
                }
			}
        }

        //if not shooting, particle of current weapon needs to be set off
		if (m_nRound <= 0)
			EnableParticleFX(false);

        //sequence logic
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
                    // Parks the timer at infinity; only Fire, SetDelay or SetFireRate start it
                    // again.
                    m_fTimer = float.PositiveInfinity;
                }
                else
                {
                    ResetRounds();
                    if (animOnFire)
                    {
						//to know, how to play anims!
						OnFire();
                        SetDelay(m_fFireDelay);
                        // Delay 0.5 and gap 2 put the next burst 2.5 seconds away.
                        m_fTimer = m_fRoundTime + m_fFireDelay;
                    }
                }
            }
        }
    }


    /// <summary>
    /// The delay also loads m_fTimer, and is kept so every animated burst can apply it again.
    /// </summary>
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

    /// <summary>
    /// With m_fFireTime at zero, the first ring comes one m_fFireRate later, not at once.
    /// </summary>
    public void ResetRounds()
    {
        m_fFireAngle = 0;
        m_fFireTime = 0f;
        m_nRound = _Rounds;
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

        // For example, 8 bullets are 45 degrees apart; with 0 bullets the loop fires nothing.
        float r = 360f / _Bullets;
        Vector3 offset = Vector3.forward * _Offset;
        Vector3 pos = m_COTransform.position;
        for (int i = 0; i < _Bullets; i++)
        {
            // Yaw is 90 plus the angle built up so far plus the bullet's step, on top of the base
            // rotation; the second ring with 8 bullets and _FireDeltaAngle 10 puts bullet 1 at
            // 90+10+45 = 145.
            Quaternion rot2 = Quaternion.Euler(0f, 90f + m_fFireAngle + r * i, 0f) * rot;
            // Each bullet starts _Offset units out along its own direction.
            CreateBullet(pos + rot2 * offset, rot2 * Vector3.forward * _BulletSpeed, m_coBulletPrefab, BulletDamage);
        }

        m_fFireAngle += _FireDeltaAngle;
    }

	/// <summary>
	/// Turns the muzzle effect off so it doesn't stay on after the game ends.
	/// </summary>
	protected override void EvGameOver ()
	{
		base.EvGameOver ();
		EnableParticleFX(false);
	}
}
