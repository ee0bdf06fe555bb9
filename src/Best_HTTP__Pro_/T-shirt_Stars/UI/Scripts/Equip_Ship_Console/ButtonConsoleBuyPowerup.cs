using UnityEngine;
using System;

// A powerup of the equip-ship dialog (laser, megabomb, energy shield): each press buys one more charge with stars,
// at the price _Price gives for the powerup's upgrade level (the technician may change it), up to the most the ship
// carries. Only a powerup bought in the hangar (upgrade level 0 or more) can be bought. Going back to the map gives
// the stars back (DialogConsoleEquipShip) and takes back the charges bought here.
public abstract class ButtonConsoleBuyPowerup : ButtonConsoleSelectOption
{
	public enum EState
	{
		LOCKED,				// not bought in the hangar

		ACTIVE_CAN,
		ACTIVE_CANT,		// not enough stars

		MAX
	}

	[Header("Powerup")]
	public SOPowerupEquipPrice	_Price;

	private bool	m_bAvailable;
	private int		m_nNumBought;

	public static event Action<ButtonConsoleBuyPowerup>			EventButtonSelected;
	public static event Action<int, ButtonConsoleBuyPowerup>	EventBoughtPowerup;
	public static event Action<ButtonConsoleBuyPowerup>			EventTriedToBuyButCant;

	protected abstract int	UpgradeLevel { get; }
	protected abstract int	CurrentNumPowerups { get; set; }
	protected abstract int	MaxNumPowerups { get; }

	public bool		IsEquiped
	{
		get { return UpgradeLevel >= 0; }
	}

	public bool		IsMaxNumPowerups
	{
		get { return CurrentNumPowerups >= MaxNumPowerups; }
	}

	public int		PowerupBuyPrice
	{
		get
		{
			int nPrice = _Price[Mathf.Min(UpgradeLevel, _Price._LvlUpgradePrice.Length - 1)];

			if (TSingleton<TechniciansManager>.IsSingletonCreated && TSingleton<TechniciansManager>.singleton.IsInitialized)
				nPrice = Mathf.RoundToInt(nPrice * TSingleton<TechniciansManager>.singleton.SelectedTechnician.PowerupPriceModifier);

			return nPrice;
		}
	}

	public EState	State
	{
		get
		{
			if (!IsEquiped)
				return EState.LOCKED;

			if (IsMaxNumPowerups)
				return EState.MAX;

			return PowerupBuyPrice <= SaveGame.CurrentNumCollectedStars ? EState.ACTIVE_CAN : EState.ACTIVE_CANT;
		}
	}

	// The ship shows the powerup while the button has the focus
	public bool		EmitPowerupDemo
	{
		get { return IsEquiped; }
	}

	// Drawn as locked when it can't be bought now
	public override bool Enabled
	{
		get { return State == EState.ACTIVE_CAN; }
		set { base.Enabled = value; }
	}

	protected override void Awake()
	{
		base.Awake();

		DialogConsoleEquipShip.EventDialogShowed += EvDialogEquipShipShowed;
		DialogConsoleEquipShip.EventShowButtons += EvShowButtons;
		DialogConsoleEquipShip.EventExtraLaserFromCard += EvShowButtons;
		DialogConsoleEquipShip.EventExtraEnergyShieldFromCard += EvShowButtons;
		DialogConsoleEquipShip.EventExtraMegabombFromCard += EvShowButtons;
		DialogConsoleEquipShip.EventBackToSelectStage += EvBackToSelectStage;
		ButtonConsoleEquipShipStartGame.EventButtonPressed += EvBtnStartPressed;
	}

	void OnDestroy()
	{
		DialogConsoleEquipShip.EventDialogShowed -= EvDialogEquipShipShowed;
		DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
		DialogConsoleEquipShip.EventExtraLaserFromCard -= EvShowButtons;
		DialogConsoleEquipShip.EventExtraEnergyShieldFromCard -= EvShowButtons;
		DialogConsoleEquipShip.EventExtraMegabombFromCard -= EvShowButtons;
		DialogConsoleEquipShip.EventBackToSelectStage -= EvBackToSelectStage;
		ButtonConsoleEquipShipStartGame.EventButtonPressed -= EvBtnStartPressed;
	}

	public override void Init()
	{
		base.Init();
		m_nNumBought = 0;
		SetVisible(false);
	}

	private void EvDialogEquipShipShowed(DialogConsoleEquipShip pDialog)
	{
		// as the dialog decides whether the powerup buttons are there
		m_bAvailable = pDialog.IsBuyingPowerupsAvailable() && (TSingleton<CardsManager>.singleton.HasRandomPowerupAtStart || SaveGame.UpgradeLevelLaser >= 0 || SaveGame.UpgradeLevelEnergyShield >= 0 || SaveGame.UpgradeLevelMegaBomb >= 0);
	}

	private void EvShowButtons()
	{
		if (m_bAvailable)
		{
			// a charge may have come from the lottery
			SetSelected(IsSelected);
			Visible = true;
		}
	}

	private void EvBtnStartPressed(ButtonConsoleEquipShipStartGame pButton)
	{
		if (m_bAvailable)
		{
			Visible = false;
		}
	}

	private void EvBackToSelectStage()
	{
		if (m_nNumBought > 0)
		{
			CurrentNumPowerups = Mathf.Max(0, CurrentNumPowerups - m_nNumBought);
			m_nNumBought = 0;
		}
	}

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);

		if (bSelected)
		{
			if (EventButtonSelected != null)
			{
				EventButtonSelected(this);
			}
		}
	}

	public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		base.EvGamePadBtnDown(performAction, playerId);

		if (State == EState.ACTIVE_CAN)
		{
			int nPrice = PowerupBuyPrice;
			SaveGame.CurrentNumCollectedStars -= nPrice;
			CurrentNumPowerups++;
			m_nNumBought++;

			if (EventBoughtPowerup != null)
			{
				EventBoughtPowerup(nPrice, this);
			}

			// the panels show the stars left and the new state
			SetSelected(IsSelected);
		}
		else
		{
			if (EventTriedToBuyButCant != null)
			{
				EventTriedToBuyButCant(this);
			}
		}
	}
}
