/*
 * Hostile beam weapon built from a stream of bullets. Each tick it sends either a live bullet,
 * while the clip is active, or a zero-damage blank, and passes every bullet to the
 * HistileBiczUpdater. The updater is told which live bullet opens a new active run. The updater is
 * detached from the weapon in Start and reattached on Detonate, and the weapon transform is then
 * moved under the pool.
 */
using UnityEngine;

public class Weapon_HostileBicz : WeaponHostile
{
	public float _Damage;

    public HistileBiczUpdater _HistileBiczUpdater;

	public Bullet _FuryBulletPrefab;
	public Bullet _BlankBulletPrefab;


	public float _FireRate = 0.1f;

    public float _FuryDamageMultiplier = 3f;

    int _LaserFireFX;
    int _FuryLaserFireFX;

	private bool m_bClipActive;


	private float m_fScale = 1.0f;

	private Vector3 m_vSpeed = Vector3.forward * 2.0f;

    bool wasClipActive = false;

    int m_iFireFX;

    protected override void Awake()
    {
        base.Awake();

        m_iFireFX = _LaserFireFX;

        // _BulletPrefab must be a BulletThinLaser, because the as-cast gives null otherwise and
        // reading LaserWidth throws.
        _HistileBiczUpdater.StartingWidth = (_BulletPrefab as BulletThinLaser).LaserWidth;
    }

    protected override void Start()
    {
        base.Start();

        // Detaching with reset rotation and scale makes the updater stay in world space instead of
        // following the weapon's transform.
        _HistileBiczUpdater.transform.parent = null;
        _HistileBiczUpdater.transform.rotation = Quaternion.identity;
        _HistileBiczUpdater.transform.localScale = Vector3.one;

        _HistileBiczUpdater._Weapon = this;
    }

    public override void Detonate()
	{
        _HistileBiczUpdater.transform.parent = transform;

        // The updater comes back under the weapon first, so it travels with the weapon when the
        // weapon is moved under the pool.
        m_COTransform.parent = PoolManager.singleton.transform;

		base.Detonate();
	}

	private void UpdateFire()
	{
		m_vPosition = m_COTransform.position;
		m_qRotation = m_COTransform.rotation;

		m_fFireTime += Time.deltaTime;
		// Clip state is sampled once per frame before any Fire call, so every bullet in this tick
		// sees the same state.
		m_bClipActive = ClipActive();

		if (m_bEnabled && m_fFireTime >= m_fFireRate)
		{
			m_fFireTime = 0;

			// Player weapons fire without a visibility check.
			if (IsPlayerWeapon || IsVisible(false))
			{
                if (_FireFxSequence)
                {
                    _FireFxSequence.ResetSequence();
                    // With an FX sequence, firing stops until m_bEnabled is set true again.
                    m_bEnabled = false;
                }
                else
                {
                    if (FireSimultaneously)
                    {
                        // Fires once per pivot, then plays the sound and updates the clip once for
                        // the whole volley.
                        for (int j = 0; j < _FirePivots.Length; j++)
                        {
                            Fire();
                        }

                        FireSfx();

                        UpdateClip();
                    }
                    else
                    {
                        Fire();
                    }
                    OnFire();
                }				
			}
		}
	}


    protected override void UpdateClip()
    {

        base.UpdateClip();
    }

    protected override void LateUpdate()
    {
        UpdateFire();
    }

    public override void SetDelay(float delay)
    {
        base.SetDelay(delay);

        if (_HistileBiczUpdater)
        {
            // Moves the updater onto the weapon so a delayed weapon does not draw from a stale
            // position.
            _HistileBiczUpdater.transform.position = transform.position;
        }
    }

    public override void SetFireRate(float rate)
    {
        base.SetFireRate(rate);
    }

    public void ResetRounds()
    {
    }

    public override void Fire()
    {
        base.Fire();

        bool firstShot = false;

        if (!Detonated)
        {
            Quaternion rotation = m_COTransform.rotation;
            if (!InheritRotation)
            {
                rotation = Quaternion.Euler(0, 180, 0);
            }

            Vector3 speed = _BulletSpeed * Vector3.forward;

            Bullet coBullet = null;

            // wasClipActive tracks transitions: only the first live bullet after a blank, or the
            // first after start, is flagged as firstShot.
            if (m_bClipActive)
            {
                _HistileBiczUpdater.drawStartPoints = true;

                coBullet = CreateBullet(m_COTransform.position, rotation * speed, m_coBulletPrefab, _Damage*m_fDamageMultipier);

                if (!wasClipActive)
                {
                    wasClipActive = true;
                    firstShot = true;
                }
            }
            else
            {
                _HistileBiczUpdater.drawStartPoints = false;
                // Blanks deal no damage but still feed the updater, so the chain of bullets has no
                // gaps between active runs.
                coBullet = CreateBullet(m_COTransform.position, rotation * speed, _BlankBulletPrefab, 0f);

                wasClipActive = false;
            }

            if (coBullet != null)
            {
                BulletScaleAnimation coBulletSA = coBullet.GetComponent<BulletScaleAnimation>();
                if (coBulletSA != null)
                {
                    coBulletSA.Scale = m_fScale;
                }

                _HistileBiczUpdater.AddBullet(coBullet, firstShot);
            }
        }
    }

    protected override void EvGameOver()
    {
        base.EvGameOver();

        EnableParticleFX(false);
    }
}
