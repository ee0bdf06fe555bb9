/*
 * Player main weapon that keeps a fury timer.
 */
using UnityEngine;

public class WeaponPlayerMain : WeaponPlayer
{
	public AnimationCurve _FuryIntensity;
	public float _FuryFireRateModifier = 0.1f;
	public float _FuryMaxTime = 3.0f;
	public float _FuryLoadingMaxTime = 5.0f;
	protected float m_fFuryTimer;

	protected float m_fFireRateMultiplier = 1.0f;

	public float FuryTimer
	{
		get { return m_fFuryTimer; }
	}

	public virtual void SetFuryMode(float fTimer)
	{
		// A negative leftover is treated as zero. Loading for 2.5 s with loading max 5 and fury
		// max 3 adds 1.5 s.
		m_fFuryTimer = Mathf.Max(0.0f, m_fFuryTimer);
		m_fFuryTimer += _FuryMaxTime * Mathf.Clamp01(fTimer / _FuryLoadingMaxTime);
	}
}
