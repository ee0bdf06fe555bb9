/*
 * Drives a damage vignette whose color runs from _VignetteColor to _BloodColor by m_ColorBlend. A
 * ship hit enables the component and adds _SingleHitStrength. Update then lets the blend fade at
 * _RecoverySpeed per second, pulse while the lowest shield among tracked players is at most 0.25,
 * or climb to full after game over or stage completion, and disables itself when the blend reaches
 * 0. Players are tracked from game start, skipping the friend player.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageBlood : MonoBehaviour
{
	public Renderer _DamageVignette;
	public float _RecoverySpeed;
	public float _SingleHitStrength;
	public bool _VignetteScaling;

	// near-death visual indicator variables
	private bool m_bGameOver;
	private float m_ColorBlend;
	private bool m_bAlarm;

	public float _NearDeathBlinkFrequency = 1f;
	public Color _VignetteColor = Color.black;
	public Color _BloodColor = Color.red;

	// store reference to players to query shield values
	private List<Player> m_Players = new List<Player>();

	private void Awake()
	{

		//New quality setting check - removes vignette object if option disabled
		if (QualityManager._Selected != null && !QualityManager._Selected.RenderVignette)
		{
			// Destroy takes effect after this frame, so the rest of Awake still runs and OnDestroy
			// later removes the handlers.
			Destroy(this.gameObject);
		}

		//STRETCH GOAL - Vignette settings
		bool bLandscape = GameSettings.LandscapeMode;
		if (bLandscape && _VignetteScaling)
		{
			this.transform.localScale = new Vector3(ScreenManager.Aspect * 100.0f, 1.0f, 100.0f);
		}

		// hack - re-enable the renderer since our sector manager is so annoying
		_DamageVignette.enabled = true;

		// change the damage vignette color to whatever we pick in the editor
		_DamageVignette.material.color = _VignetteColor;

		// initialise
		Enable(false);

		// register events
		Player.EventShipTookDamage += EvShipTookDamage;
		Player.EventPlayerDestroyed += EvPlayerDestroyed;
		Stage.EventStartGame += EvStartGame;
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameOver;
		Stage.EventQuitGame += EvHideVignette;
		DialogConsoleStageSummary.EventStartAnimation += EvHideVignette;
	}

	private void OnDestroy()
	{
		// unregister events
		Player.EventShipTookDamage -= EvShipTookDamage;
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
		Stage.EventStartGame -= EvStartGame;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameOver;
		Stage.EventQuitGame -= EvHideVignette;
		DialogConsoleStageSummary.EventStartAnimation -= EvHideVignette;
	}

	private void Update()
	{
		float fShieldLevel = 1.0f;
		// Starting at 1 means that with no tracked players there is no alarm.
		for( int i = 0; i < m_Players.Count; ++i )
		{
			if( m_Players[i] != null )
			{
				fShieldLevel = Mathf.Min(fShieldLevel, m_Players[i].Shield01());
			}
		}

		if (m_bGameOver)
		{
			if (m_ColorBlend < 1.0f)
				m_ColorBlend += Time.time * _NearDeathBlinkFrequency * 0.45f;
			m_ColorBlend = Mathf.Min(m_ColorBlend, 1.0f);
		}
		else if (m_bAlarm || fShieldLevel <= .25f)
			m_ColorBlend = .55f + Mathf.Sin(Time.time * _NearDeathBlinkFrequency) * .45f;
		else
			m_ColorBlend -= _RecoverySpeed * Time.deltaTime;

		// The pulse 0.55 ± 0.45 stays between 0.1 and 1, so it never disables the component; since
		// Update only runs while enabled, pulsing begins only after a hit.
		if( m_ColorBlend <= 0 )
		{
			m_ColorBlend = 0;
			Enable(false);
		}

		Color vignetteColor = Color.Lerp(_VignetteColor, _BloodColor, m_ColorBlend);
		_DamageVignette.material.color = vignetteColor;
			
	}

	public void Damage()
	{
		Enable(true);
		m_ColorBlend += _SingleHitStrength;
		m_ColorBlend = Mathf.Clamp01(m_ColorBlend);
	}

	public void EvShipTookDamage(Player player, bool savedByBlacharz = false)
	{
		Damage();
	}

	private void EvStartGame()
	{
		foreach (Player p in Player._Players)
		{
			if (p != Player.friendPlayer)
			{
				m_Players.Add(p);
			}
		}
	}

	private void EvGameOver()
	{
		m_bGameOver = true;
	}

	private void EvHideVignette()
	{
		GetComponent<Renderer>().enabled = false;
		enabled = false;
		gameObject.SetActive(false); // disables collider
	}

	private void EvPlayerDestroyed(Player player)
	{
		for( int i = 0; i < m_Players.Count; ++i )
		{
			if( m_Players[i] == player )
			{
				// Entries are nulled rather than removed; Update skips nulls.
				m_Players[i] = null;
			}
		}
	}

	private void Enable(bool enable)
	{
		enabled = enable;
	}
}
