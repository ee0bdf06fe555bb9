/*
 * Fires single bullets from _FirePivots in turn, _Rounds per burst. Each shot first plays the
 * pivot's "Warmup" animation, then after half a second plays "Fire", the sound and the bullet
 * spawn. Pivots are shuffled at Start and after every burst, and m_PivotAnimations is rebuilt to
 * match. LateUpdate keeps the step and burst timers on time by carrying over extra time. The
 * between-burst timer either starts _FireFxSequence and disables firing, or restarts the rounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bullets fired from multiple pivots. this version finds the fire pivot animators automatically and plays them.
/// Use this one if you want the barrels to move.
/// </summary>
public class Weapon_HostileSikaczAutoAnim : WeaponHostile
{
    /// <summary>
    /// total count of bullets fired per round
    /// </summary>
    public int _Rounds = 1;
    public float _Spread;

    public float _FireDeltaTime = 0.1f;

	/// <summary>
	/// Same order as _FirePivots; stays null when there is one pivot or none.
	/// </summary>
	private Animator[] m_PivotAnimations;

    /// <summary>
    /// Gap between bursts, set by SetFireRate; infinity means no automatic restarts.
    /// </summary>
    private float m_fRoundTime = float.PositiveInfinity;
    private float m_fTimer = float.PositiveInfinity;

    private int m_nRound;
    private float m_fFireDelay;

    protected override void Start()
    {
        base.Start();

        m_nRound = _Rounds;
        m_fFireRate = _FireDeltaTime;
        m_bEnabled = _FireFxSequence == null;

        ReorderPivots();
    }

    /// <summary>
    /// Fills each slot with a random pivot taken from the ones left, so every pivot is used once.
    /// The animator array is then rebuilt so that index i still matches _FirePivots[i].
    /// </summary>
    private void ReorderPivots()
    {
        if (_FirePivots.Length > 1)
        {
			List<Transform> pivots = new List<Transform>(_FirePivots);
            //shuffle pivots
            for (int i = 0; i < _FirePivots.Length; i++)
            {
                int r = Random.Range(0, pivots.Count);
                _FirePivots[i] = pivots[r];
                pivots.RemoveAt(r);
            }

            m_PivotAnimations = new Animator[_FirePivots.Length];
            for (int i = 0; i < m_PivotAnimations.Length; i++)
            {
                // Searches the pivot and its parents; this can be null, which FireBullet checks
                // for.
                m_PivotAnimations[i] = _FirePivots[i].GetComponentInParent<Animator>();
            }
        }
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
                // Extra time carries over to keep the shot rhythm.
                m_fFireTime -= m_fFireRate;

                if (IsVisible(false))
                    FireBullet();
                else
                    m_nRound = 0;

                // Reshuffles at every burst end, including a burst cut short by going out of view.
                if (m_nRound <= 0)
                {
                    ReorderPivots();

                    if (m_nMaxClipSize > 0)
                    {
                        m_nCurrentClipSize--;
                        if (m_nCurrentClipSize == 0 && ReloadSequence != null)
                            ReloadSequence.ResetSequence();
                    }
                }
            }
        }

        if (m_nRound <= 0)
            EnableParticleFX(false);


        m_fTimer = m_fTimer - dt;
        if (m_fTimer <= 0)
        {
            // Adding the gap keeps extra time, so bursts don't drift later.
            m_fTimer += m_fRoundTime;
            if (IsVisible(false))
            {
                if (_FireFxSequence)
                {
                    _FireFxSequence.ResetSequence();
                    m_bEnabled = false;
                    m_fTimer = float.PositiveInfinity;
                }
                else
                {
                    ResetRounds();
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
		//fireball fx
		EnableParticleFX(true);

		//play pivot animation
		int pivotIndex = ((m_nRound % _FirePivots.Length) + _FirePivots.Length) % _FirePivots.Length;
		Transform t = _FirePivots[pivotIndex];
		// Stays 0 when this pivot has no animator.
		int animationIndex = 0;
		if (m_PivotAnimations != null && m_PivotAnimations.Length > pivotIndex)
		{
			if (m_PivotAnimations[pivotIndex] != null)
			{
				m_PivotAnimations[pivotIndex].Play("Warmup");
				animationIndex = pivotIndex;
			}
		}

		//direction
		Quaternion dir = t.rotation;
		if (!InheritRotation)
		{
			dir = Quaternion.Euler(0f, 180f, 0f);
		}

		//random
		if (_Spread > Mathf.Epsilon)
		{
			dir = Quaternion.Euler(0f, Random.Range(-_Spread * 0.5f, _Spread * 0.5f), 0f) * dir;
		}

		//sfx and animation
		StartCoroutine(FireBulletDelayed(t, dir, animationIndex));
	}

    private IEnumerator FireBulletDelayed(Transform pivot, Quaternion rotation, int animationIndex)
    {
        // The wait is a fixed half second. Shots spaced closer than that overlap in separate
        // coroutines, and Unity stops them if the object is deactivated.
        yield return new WaitForSeconds(0.5f);
        //sfx
        FireSfx();
        
        if (m_PivotAnimations != null && m_PivotAnimations.Length > animationIndex && m_PivotAnimations[animationIndex] != null)
            m_PivotAnimations[animationIndex].Play("Fire");
        // Spawns from wherever the pivot is after the warmup.
        CreateBullet(pivot.position, rotation * Vector3.forward, _BulletSpeed);
    }

    protected override void EvGameOver ()
	{
		base.EvGameOver ();
		EnableParticleFX(false);
	}
}
