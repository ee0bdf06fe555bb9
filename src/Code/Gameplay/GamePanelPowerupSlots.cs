/*
 * Shows slot rows for the laser, energy shield and megabomb. In each row, the first N slots get
 * the active material, where N is the count stored in the save game. A row is hidden when that
 * weapon's upgrade level is negative and none has been collected. On stage start, if any row can
 * show, it fills the rows and subscribes to fly-in and count-change events. Game over or stage
 * completion drops the count subscriptions, and OnDestroy drops everything.
 */
using UnityEngine;
using DG.Tweening;

public class GamePanelPowerupSlots : MonoBehaviour
{
	#region MEMBER VARIABLES

	[Header("Fader")]
	public DialogFadeInOut _Fader;
	
	[Header("Laser")]
	public GameObject _LaserRoot;
	public Material _LaserActive;
	public Material _LaserNotActive;
	
	[Header("Energy Shield")]
	public GameObject _EnergyShieldRoot;
	public Material _EnergyShieldActive;
	public Material _EnergyShieldNotActive;
	
	[Header("Megabomb")]
	public GameObject _MegabombRoot;
	public Material _MegabombActive;
	public Material _MegabombNotActive;

	[Header("Slots")]
	[ArrayPrettyIndexer(firstPrefix="Slot")]
	public Renderer[] _LaserSlots;
	[ArrayPrettyIndexer(firstPrefix="Slot")]
	public Renderer[] _EnergyShieldSlots;
	[ArrayPrettyIndexer(firstPrefix="Slot")]
	public Renderer[] _MegabombSlots;
	#endregion

	/// <summary>
	/// True when any of the three weapons has an upgrade level of 0 or more or a collected count
	/// above zero.
	/// </summary>
	private bool IsPanelAvailable
	{
		get
		{
			return SaveGame.UpgradeLevelLaser >= 0 || SaveGame.CollectedNumLaser > 0 ||
				SaveGame.UpgradeLevelEnergyShield >= 0 || SaveGame.CollectedNumEnergyShield > 0 ||
				SaveGame.UpgradeLevelMegaBomb >= 0 || SaveGame.CollectedNumMegaBomb > 0;
		}
	}

	#region MONOBEHAVIOUR

	private void Awake()
	{
		DialogConsoleEquipShip.EventStartStagePressed += EvBtnStartPressed;
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvStageCompleted;
	}
	
	private void OnDestroy()
	{
		DialogConsoleEquipShip.EventStartStagePressed -= EvBtnStartPressed;
		Player.EventEndAnimFlyIntoStage -= EvPlayerEndFlyingIntoStage;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvStageCompleted;
		SaveGame.EventNumLaserChanged -= EvNumLaserChanged;
		SaveGame.EventNumEnergyShieldChanged -= EvNumEnergyShieldChanged;
		SaveGame.EventNumMegabombsChanged -= EvNumMegabombChanged;
	}


	private void Start()
	{
		// Hide Full Info at the beginning
		_Fader.SetVisible(false);
	}
	#endregion
	
	#region EVENTS
	private void EvBtnStartPressed()
	{
		if (IsPanelAvailable)
		{
			// Removing before adding keeps exactly one subscription, even when start is pressed
			// again in a later stage.
			Player.EventEndAnimFlyIntoStage -= EvPlayerEndFlyingIntoStage;
			Player.EventEndAnimFlyIntoStage += EvPlayerEndFlyingIntoStage;
			
			// Rows are filled from the current counts before the change events are hooked up.
			InitLaser(SaveGame.CollectedNumLaser);
			InitEnergyShield(SaveGame.CollectedNumEnergyShield);
			InitMegabomb(SaveGame.CollectedNumMegaBomb);

			SaveGame.EventNumLaserChanged -= EvNumLaserChanged;
			SaveGame.EventNumLaserChanged += EvNumLaserChanged;
			SaveGame.EventNumEnergyShieldChanged -= EvNumEnergyShieldChanged;
			SaveGame.EventNumEnergyShieldChanged += EvNumEnergyShieldChanged;
			SaveGame.EventNumMegabombsChanged -= EvNumMegabombChanged;
			SaveGame.EventNumMegabombsChanged += EvNumMegabombChanged;
		}
	}
	
	/// <summary>
	/// Fades the panel in after the fly-in. This is only hooked up when the panel is available, so
	/// otherwise the panel stays hidden.
	/// </summary>
	private void EvPlayerEndFlyingIntoStage(Player pPlayer)
	{
		_Fader.Visible = true;
	}
	
	
	private void EvNumLaserChanged(int nNumPowerups)
	{
		InitLaser(nNumPowerups);
	}
	private void EvNumEnergyShieldChanged(int nNumPowerups)
	{
		InitEnergyShield(nNumPowerups);
	}
	private void EvNumMegabombChanged(int nNumPowerups)
	{
		InitMegabomb(nNumPowerups);
	}
	
	/// <summary>
	/// For example, with four slots and two lasers, slots 0 and 1 are active and slots 2 and 3 are
	/// not active. A count larger than the number of slots fills the whole row.
	/// </summary>
	private void InitLaser(int nNumPowerups)
	{
		if (SaveGame.UpgradeLevelLaser >= 0 || nNumPowerups > 0)
		{
			for (int i = 0; i < _LaserSlots.Length; ++i)
			{
				_LaserSlots[i].material = nNumPowerups > i ? _LaserActive : _LaserNotActive;
			}
			
			_LaserRoot.SetActive(true);
		} else
		{
			_LaserRoot.SetActive(false);
		}
	}
	
	private void InitEnergyShield(int nNumPowerups)
	{
		if (SaveGame.UpgradeLevelEnergyShield >= 0 || nNumPowerups > 0)
		{
			for (int i = 0; i < _EnergyShieldSlots.Length; ++i)
			{
				_EnergyShieldSlots[i].material = nNumPowerups > i ? _EnergyShieldActive : _EnergyShieldNotActive;
			}
			
			_EnergyShieldRoot.SetActive(true);
		} else
		{
			_EnergyShieldRoot.SetActive(false);
		}
	}
	
	private void InitMegabomb(int nNumPowerups)
	{
		if (SaveGame.UpgradeLevelMegaBomb >= 0 || nNumPowerups > 0)
		{
			for (int i = 0; i < _MegabombSlots.Length; ++i)
			{
				_MegabombSlots[i].material = nNumPowerups > i ? _MegabombActive : _MegabombNotActive;
			}
			
			_MegabombRoot.SetActive(true);
		} else
		{
			_MegabombRoot.SetActive(false);
		}
	}
	#endregion

	/// <summary>
	/// After game over, count changes no longer touch the slots until the next stage start
	/// subscribes again.
	/// </summary>
	private void EvGameOver()
	{
		SaveGame.EventNumLaserChanged -= EvNumLaserChanged;
		SaveGame.EventNumEnergyShieldChanged -= EvNumEnergyShieldChanged;
		SaveGame.EventNumMegabombsChanged -= EvNumMegabombChanged;
	}

	private void EvStageCompleted()
	{
		SaveGame.EventNumLaserChanged -= EvNumLaserChanged;
		SaveGame.EventNumEnergyShieldChanged -= EvNumEnergyShieldChanged;
		SaveGame.EventNumMegabombsChanged -= EvNumMegabombChanged;
	}
}
