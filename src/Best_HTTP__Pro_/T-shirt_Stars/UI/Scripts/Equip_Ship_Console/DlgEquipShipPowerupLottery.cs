/*
 * Runs a timed lottery that picks one powerup the player has not yet collected to its maximum.
 * EvStartPowerupLottery, fired by the equip-ship dialog, fills the candidate list, draws a random
 * start index and enables the component. Update then cycles the icon through the candidates at a
 * speed taken from _AnimSpeed, until a random duration has passed. EvLotteryCompleted hides the
 * fader and raises EventLotteryCompleted with the chosen powerup ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DlgEquipShipPowerupLottery : MonoBehaviour
{
	[Header("Fader")]
	public DialogFadeInOut	_Fader;
	public Renderer			_Icon;

	[Header("Icons")]
	public Texture[]		_Icons;

	public Animation	_AnimLotteryCompleted;

	[Header("Settings")]
	public float			_SwitchVal			= 0.1f;

	public float			_LotteryTimeStart	= 0.4f;
	public float			_LotteryTimeEnd		= 1.0f;

	public AnimationCurve	_AnimSpeed			= AnimationCurve.Linear(0f, 0f, 1f, 1f);



	List<int>				m_vAvailablePowerups= new List<int>();

	int						m_nSelectedPowerup;

	float					m_fCurrentSpeed;
	float					m_fCurrentValue;
	float					m_fTimer;
	float					m_fLotteryTime;



	public static event Action<int> EventLotteryCompleted;

	void Awake()
	{
		DialogConsoleEquipShip.EventStartPowerupLottery += EvStartPowerupLottery;
	}
	
	void OnDestroy()
	{
		DialogConsoleEquipShip.EventStartPowerupLottery -= EvStartPowerupLottery;
	}



	void Start()
	{
		// Keeps Update idle until a lottery is started.
		enabled	= false;

		_Fader.SetVisible(false);
	}



	void EvStartPowerupLottery()
	{
		m_fLotteryTime		= UnityEngine.Random.Range(_LotteryTimeStart, _LotteryTimeEnd);
		m_fCurrentSpeed 		= _AnimSpeed.Evaluate(0.0f);

		// IDs 0, 1 and 2 are laser, mega bomb and energy shield; they index _Icons, so that array
		// needs those three textures in this order.
		if (SaveGame.CollectedNumLaser < TSingleton<GlobalGameData>.singleton._MaxNumCollectedLaser)					m_vAvailablePowerups.Add(0);
		if (SaveGame.CollectedNumMegaBomb < TSingleton<GlobalGameData>.singleton._MaxNumCollectedMegaBomb)				m_vAvailablePowerups.Add(1);
		if (SaveGame.CollectedNumEnergyShield < TSingleton<GlobalGameData>.singleton._MaxNumCollectedEnergyShield)		m_vAvailablePowerups.Add(2);

		m_nSelectedPowerup			= UnityEngine.Random.Range(0, m_vAvailablePowerups.Count);

		_Icon.material.mainTexture	= _Icons[m_vAvailablePowerups[m_nSelectedPowerup]];

		_Fader.Visible	= true;
		enabled			= true;
	}

	void Update()
	{
		m_fTimer		+= Time.unscaledDeltaTime;
		if (m_fTimer < m_fLotteryTime)
		{
			m_fCurrentSpeed 		= _AnimSpeed.Evaluate(m_fTimer / m_fLotteryTime);
			m_fCurrentValue 	+= m_fCurrentSpeed * Time.deltaTime;
			// Any amount above _SwitchVal is carried over; e.g. with _SwitchVal 0.1 and a value of
			// 0.13, the icon advances once and 0.03 remains.
			if (m_fCurrentValue >= _SwitchVal)
			{
				m_fCurrentValue -= _SwitchVal;

				++m_nSelectedPowerup;
				if (m_nSelectedPowerup >= m_vAvailablePowerups.Count)
				{
					m_nSelectedPowerup	= 0;
				}

				_Icon.material.mainTexture	= _Icons[m_vAvailablePowerups[m_nSelectedPowerup]];
			}
		}
		else
		{
			enabled	= false;

			// With a completion animation assigned, the event is not raised here; only a call to
			// EvLotteryCompleted raises it.
			if (_AnimLotteryCompleted != null)	_AnimLotteryCompleted.Play();
			else								EvLotteryCompleted();
		}
	}



    public void EvLotteryCompleted()
    {
        _Fader.Visible  = false;

		// Passes the powerup ID stored in the list, not the list index.
		if (EventLotteryCompleted != null) EventLotteryCompleted(m_vAvailablePowerups[m_nSelectedPowerup]);        
    }
}
