/*
 * Runs one hangar shop button for a ship equipment type. It reads level, price and the running
 * upgrade counter from UpgradeManager, compares prices with the saved star count and picks an
 * EState. Setting State pushes that state into both slot managers, while the matching Init method
 * recolours the name, the background and the focus. A gamepad press dispatches on State to equip,
 * upgrade or speed up, spending stars and raising static events that every button instance also
 * handles to refresh itself. Update stays disabled except while a running upgrade can't yet be
 * sped up.
 */
using UnityEngine;
using System;

public class BtnBuyUpgrade : MovingMenuButton
{
	/// <summary>
	/// States picked by UpdateButtonState: EQUIP_* for an item not yet equipped (level below 0),
	/// UPGRADE_* for an equipped one below max, and SPEEDUP_* while its upgrade counter runs. The
	/// CAN or CAN_NOT half is set by comparing the price with the saved stars.
	/// </summary>
	public enum EState
	{
		TUTORIAL_FIRST_UPGRADE,

		EQUIP_CAN_NOT,
		EQUIP_CAN,
		
		UPGRADE_CAN,
		UPGRADE_CAN_NOT,

		SPEEDUP_CAN,
		SPEEDUP_CAN_NOT,

		MAX
	}

	[Header("Upgrade Data")]
	public UpgradeManager.EShipEquipmentType	_UpgradeType;
	public string								_LIDUpgradeName;
	public GEShipEquipment						_ShipEquipment;
	[Header("Button Settings")]
	public DialogMoveFromTo		_BarSelectMover;
	public DialogMoveFromTo		_LongBarSelectMover;
	[Header("Button States")]
	public TextMesh				_Name;
	public UpgradeStatesColor	_NameStatesColor;
	public Renderer				_Bgr;
	public UpgradeStatesColor	_BgrStatesColor;
	[Header("Audio")]
	public AudioSource									_AudioSource;
	public AudioClip									_SfxEquip;
	public AudioClip	_SfxCanBuy;
	public AudioClip	_SfxCantBuy;
	public AudioClip									_SfxEquipCompleted;
	public AudioClip	_SfxUpgradeCompleted;
	[Header("Slots Manager")]
	public ButtonConsoleBuyUpgradeSlotsManager		_UpgradeSlotsManager;
	public ButtonConsoleBuyUpgradeLongSlotsManager	_UpgradeLongSlotsManager;
	[Header("Icon Upgrading")]
	public Renderer						_IconUpgradingRenderer;
	public DialogMoveFromTo				_IconUpgradingMover;
	public DialogFadeInOut				_IconUpgradingFader;
	[Header("Ship Rotation")]
	public Vector3	_ShipAngle;
	
	/// <summary>
	/// Localization ID shown as the button name while an upgrade runs and the button is selected.
	/// </summary>
	public string	_LIDFinishNow = "ID_FINISH_NOW";

	private bool		m_bIsSelected;
	/// <summary>
	/// Starts as EQUIP_CAN_NOT until the first UpdateButtonState. This initial value doesn't reach
	/// the slot managers, since only the State setter updates them.
	/// </summary>
	private EState		m_eState = EState.EQUIP_CAN_NOT;

	/// <summary>
	/// Static, so shared by all buttons. Each instance handles EventBoughtUpgrade and
	/// EventSpeedUpUpgrade itself, so one button's purchase makes every button recompute its state.
	/// </summary>
	public static event System.Action<BtnBuyUpgrade>	EventButtonSelected;
	public static event System.Action<BtnBuyUpgrade>	EventBoughtUpgrade;
	public static event System.Action<BtnBuyUpgrade>	EventSpeedUpUpgrade;

	public static event System.Action<BtnBuyUpgrade>	EventUpgradeCompleted;
	public static event System.Action<BtnBuyUpgrade>	EventSpeedUpAvailable;
	public static event System.Action<BtnBuyUpgrade>	EventTriedToBuyUpgradeButMaxValue;
	public static event System.Action<BtnBuyUpgrade>	EventTriedToSpeedUpUpgradeButNoStars;
	public static event System.Action<BtnBuyUpgrade>	EventTriedToBuyUpgradeButNoStars;
	public static event System.Action<BtnBuyUpgrade>	EventBtnPressedButTutorialNotCompleted;

	public override bool IsSelected
	{
		get { return m_bIsSelected; }
		set { SetSelected(value); }
	}
	
	public bool		CanBuyUpgrade
	{
		// True for both the equip and the upgrade buy states, but not for SPEEDUP_CAN.
		get { return State == EState.UPGRADE_CAN || State == EState.EQUIP_CAN; }
	}

	public bool		CanSpeedUp
	{
		get { return State == EState.SPEEDUP_CAN; }
	}

	public bool		IsMaxUpgrade
	{
		// Tested by equality with the manager's maximum level.
		get { return UpgradeLevel == MaxUpgradeLevel; }
	}

	public bool		IsUpgrading
	{
		get { return UpgradeManager.singleton.IsUpgradeCounterEnabled(_UpgradeType); }
	}
	
	public bool		IsJustUpgraded
	{
		get { return UpgradeManager.singleton.IsJustUpgraded(_UpgradeType); }
	}

	public bool		IsEquiped
	{
		// Level 0 already counts as equipped; only negative levels mean not equipped.
		get { return UpgradeLevel >= 0; }
	}

	public int		UpgradeLevel
	{
		get { return UpgradeManager.singleton.GetUpgradeLevel(_UpgradeType); }
	}

	public int		UpgradePhase
	{
		// Level divided by 10 and clamped at 0: level 23 gives phase 2 and level 9 gives 0. Level
		// -15 gives -1, which Max raises to 0.
		get { return Mathf.Max(0, UpgradeLevel / 10); }
	}

	public int		MaxUpgradeLevel
	{
		get { return UpgradeManager.singleton.GetMaxUpgradeLevel(_UpgradeType); }
	}

	public int		UpgradePrice
	{
		get { return UpgradeManager.singleton.GetUpgradePrice(_UpgradeType); }
	}

	public int		SpeedUpPrice
	{
		get { return UpgradeManager.singleton.GetCostUpgradeNow(_UpgradeType); }
	}

	public EState	State
	{
		get { return m_eState; }
		// Every assignment, even of the same value, refreshes both slot managers, so the slots
		// also follow level and selection changes applied through the Init methods.
		private set
		{
			m_eState = value;
			
			_UpgradeSlotsManager.UpdateState(this);
			_UpgradeLongSlotsManager.UpdateState(this);
		}
	}

	protected override void	Awake()
	{
		base.Awake();

		// Upgrade completion is only listened to while the shop dialog is shown; these two
		// handlers add and remove that subscription.
		DialogConsoleUpgradeShop.EventShowDialog += EventDialogUpgradeShopShow;
		DialogConsoleUpgradeShop.EventHideDialog += EventDialogUpgradeShopHide;
		
		EventBoughtUpgrade += EvBoughtUpgrade;
		EventSpeedUpUpgrade += EvSpeedUpUpgrade;
	}

	void	OnDestroy()
	{
		// Also removed here in case the button is destroyed while the shop is shown; removing a
		// handler that isn't subscribed does nothing.
		UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
		DialogConsoleUpgradeShop.EventShowDialog -= EventDialogUpgradeShopShow;
		DialogConsoleUpgradeShop.EventHideDialog -= EventDialogUpgradeShopHide;

		EventBoughtUpgrade -= EvBoughtUpgrade;
		EventSpeedUpUpgrade -= EvSpeedUpUpgrade;
	}
	
	/// <summary>
	/// Runs only while enabled, which InitUpgradingCanNotSpeedUp sets. In that state it polls until
	/// the stars cover the speed-up price, then refreshes into SPEEDUP_CAN, which disables the
	/// component again, and raises EventSpeedUpAvailable. In any other case, for example once the
	/// counter has finished, it refreshes, and the chosen Init disables it unless it picks
	/// SPEEDUP_CAN_NOT again.
	/// </summary>
	void	Update()
	{
		if (m_eState == EState.SPEEDUP_CAN_NOT && IsUpgrading)
		{
			if (SpeedUpPrice <= SaveGame.CurrentNumCollectedStars)
			{
				UpdateButtonState();
				
				if (EventSpeedUpAvailable != null)
					EventSpeedUpAvailable(this);
			}
		}
		else
			UpdateButtonState();
	}

	private void	EventDialogUpgradeShopShow()
	{
		// Removed first so that repeated show events never subscribe the handler twice.
		UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
		UpgradeManager.EventUpgradeCompleted += EvUpgradeCompleted;
	}

	private void	EventDialogUpgradeShopHide()
	{
		UpgradeManager.EventUpgradeCompleted -= EvUpgradeCompleted;
	}
	
	public void		Init()
	{
		// The icon starts hidden; UpdateButtonState then shows it only if an upgrade runs and the
		// button is selected.
		_IconUpgradingFader.SetVisible(false);
		UpdateButtonState();
		_UpgradeSlotsManager.Init();
		_UpgradeLongSlotsManager.Init();
	}
	
	/// <summary>
	/// Chooses the state by priority: a running upgrade, then the first-upgrade tutorial, then not
	/// equipped, then below max, then max. For example, with no upgrade running and the tutorial
	/// past, level -1, price 50 and 40 stars give EQUIP_CAN_NOT, and 50 stars give EQUIP_CAN. The
	/// name, the ship equipment and the icon are refreshed afterwards in every case.
	/// </summary>
	private void	UpdateButtonState()
	{
		if (IsUpgrading)
		{
			if (SpeedUpPrice <= SaveGame.CurrentNumCollectedStars)
				InitUpgradingCanSpeedUp();
			else
				InitUpgradingCanNotSpeedUp();
		}
		else if (_UpgradeType != UpgradeManager.EShipEquipmentType.SingleShot && TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE )
		{
			InitTutorialFirstUpgrade();
		}
		else if (! IsEquiped)
		{
			if (UpgradePrice <= SaveGame.CurrentNumCollectedStars)
				InitEquipCanBuy();
			else
				InitEquipCanNotBuy();
		}
		else if (! IsMaxUpgrade)
		{
			if (UpgradePrice <= SaveGame.CurrentNumCollectedStars)
				InitActiveCanBuy();
			else
				InitActiveCanNotBuy();
		}
		else
			InitMaxNumUpgrades();
		
		UpdateButtonName();

		// The ship equipment is optional and is only refreshed when assigned.
		if (_ShipEquipment != null)
			_ShipEquipment.UpdateState(this);

		_IconUpgradingFader.Visible = IsUpgrading && IsSelected;
	}

	private void	UpdateButtonName()
	{
		// The normal name shows unless an upgrade runs and the button is selected; in that case
		// the finish-now text replaces it.
		if (! IsUpgrading || ! IsSelected)
			_Name.text = LocalizationManager.singleton.GetText(_LIDUpgradeName);
		else
			_Name.text = LocalizationManager.singleton.GetText(_LIDFinishNow);
	}
	
	private void	InitTutorialFirstUpgrade()
	{
		State = EState.TUTORIAL_FIRST_UPGRADE;
		InitColorForTutorialFirstUpgrade();
		// Each state disables Update except SPEEDUP_CAN_NOT, which needs polling for the stars.
		enabled = false;
	}

	private void	InitColorForTutorialFirstUpgrade()
	{
 		// The tutorial state reuses the can't-equip colours and a disabled focus.
 		_Name.color = m_bIsSelected ? _NameStatesColor._ColorCantEquipSelected._Color : _NameStatesColor._ColorCantEquipNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorCantEquipSelected : _BgrStatesColor._ColorCantEquipNotSelected);
		_Focus.SetStateDisabled();
	}

	private void	InitEquipCanBuy()
	{
		State = EState.EQUIP_CAN;
		InitColorForEquipCanBuy();
		enabled = false;
	}
	
	private void	InitColorForEquipCanBuy()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorCanEquipSelected._Color : _NameStatesColor._ColorCanEquipNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorCanEquipSelected : _BgrStatesColor._ColorCanEquipNotSelected);
		_Focus.SetStateEnabled();
	}

	private void	InitEquipCanNotBuy()
	{
		State = EState.EQUIP_CAN_NOT;
		InitColorForEquipCanNotBuy();
		enabled = false;
	}
	
	private void	InitColorForEquipCanNotBuy()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorCantEquipSelected._Color : _NameStatesColor._ColorCantEquipNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorCantEquipSelected : _BgrStatesColor._ColorCantEquipNotSelected);
		_Focus.SetStateDisabled();
	}
	
	private void	InitActiveCanBuy()
	{
		State = EState.UPGRADE_CAN;
		InitColorForActiveCanBuy();
		enabled = false;
	}
	
	private void	InitColorForActiveCanBuy()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorAvailableSelected._Color : _NameStatesColor._ColorAvailableNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorAvailableSelected : _BgrStatesColor._ColorAvailableNotSelected);
		_Focus.SetStateEnabled();
	}

	private void	InitActiveCanNotBuy()
	{
		State = EState.UPGRADE_CAN_NOT;
		InitColorForActiveCanNotBuy();
		enabled = false;
	}
	
	private void	InitColorForActiveCanNotBuy()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorUnavailableSelected._Color : _NameStatesColor._ColorUnavailableNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorUnavailableSelected : _BgrStatesColor._ColorUnavailableNotSelected);
		_Focus.SetStateDisabled();
	}
	
	private void	InitMaxNumUpgrades()
	{
		State = EState.MAX;
		InitColorForMaxNumUpgrades();
		enabled = false;
	}
	
	private void	InitColorForMaxNumUpgrades()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorMaxSelected._Color : _NameStatesColor._ColorMaxNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorMaxSelected : _BgrStatesColor._ColorMaxNotSelected);
		// The focus gets its own max state instead of enabled or disabled.
		_Focus.SetStateMax();
	}
	
	private void	InitUpgradingCanSpeedUp()
	{
		State = EState.SPEEDUP_CAN;
		InitColorForUpgradingCanSpeedUp();
		enabled = false;
	}
	
	private void	InitColorForUpgradingCanSpeedUp()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorAvailableSelected._Color : _NameStatesColor._ColorAvailableNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorAvailableSelected : _BgrStatesColor._ColorAvailableNotSelected);
		// The upgrading icon uses the background's palette so it matches the button.
		_IconUpgradingRenderer.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorAvailableSelected : _BgrStatesColor._ColorAvailableNotSelected);
		_Focus.SetStateEnabled();
	}
	
	private void	InitUpgradingCanNotSpeedUp()
	{
		State = EState.SPEEDUP_CAN_NOT;
		InitColorForUpgradingCanNotSpeedUp();
		// The only state that enables Update, which then polls until the speed-up becomes
		// affordable.
		enabled = true;
	}
	
	private void	InitColorForUpgradingCanNotSpeedUp()
	{
		_Name.color = m_bIsSelected ? _NameStatesColor._ColorUnavailableSelected._Color : _NameStatesColor._ColorUnavailableNotSelected._Color;
		_Bgr.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorUnavailableSelected : _BgrStatesColor._ColorUnavailableNotSelected);
		_IconUpgradingRenderer.material.SetColorKeepAlpha(m_bIsSelected ? _BgrStatesColor._ColorUnavailableSelected : _BgrStatesColor._ColorUnavailableNotSelected);
		_Focus.SetStateDisabled();
	}

	public void	SetUpgradeSlotsVisible(bool bVisible)
	{
		// Goes through each manager's SetVisible. For long slots, that calls SetVisible on the
		// DialogInOut rather than assigning its Visible property.
		_UpgradeSlotsManager.SetVisible(bVisible);
		_UpgradeLongSlotsManager.SetVisible(bVisible);
	}

	private void	ShowUpgradeSlots(bool bVisible)
	{
		_UpgradeSlotsManager.Visible = bVisible;
		_UpgradeLongSlotsManager.Visible = bVisible;
	}

	private void	SetSelected(bool bSelected)
	{
		// Stored before UpdateButtonState, because the colours, the name and the upgrading icon
		// all read the selection.
		m_bIsSelected = bSelected;

		UpdateButtonState();
		
		if (_Focus != null)
			_Focus.IsSelected = m_bIsSelected;
		
		// Raised only on selecting, not on deselecting.
		if (IsSelected && EventButtonSelected != null)
			EventButtonSelected(this);
	}

	/// <summary>
	/// Keeps both selection bars and the upgrading icon at the same width fraction as the button.
	/// </summary>
	public override void	SetWidth(float fPercent)
	{
		base.SetWidth(fPercent);

		_BarSelectMover.SetPosNow(fPercent);
		_LongBarSelectMover.SetPosNow(fPercent);

		_IconUpgradingMover.SetPosNow(fPercent);
	}
	
	public bool	CheckIfCanBuy(int nCurrentNumStars)
	{
		// Uses the given star count rather than the saved one, and ignores running upgrades and
		// the tutorial. For example, not at max with price 120 and 100 stars gives false.
		return !IsMaxUpgrade && UpgradePrice <= nCurrentNumStars;
	}

	/// <summary>
	/// Raised for any button's purchase; the stars have changed, so this button rechecks whether it
	/// can afford its own price.
	/// </summary>
	private void	EvBoughtUpgrade(BtnBuyUpgrade pButton)
	{
		UpdateButtonState();
	}
	
	private void	EvSpeedUpUpgrade(BtnBuyUpgrade pButton)
	{
		UpdateButtonState();
	}

	public void	PlaySfxBuyEquip()
	{
		if (Visible && _AudioSource != null)
			_AudioSource.playClip(_SfxEquip);
	}
	
	protected void	PlaySfxBuyUpgrade()
	{
		if (Visible && _AudioSource != null)
			_AudioSource.playClip(_SfxCanBuy);
	}

	protected void	PlaySfxCantBuyUpgrade()
	{
		if (Visible && _AudioSource != null)
			_AudioSource.playClip(_SfxCantBuy);
	}
	
	/// <summary>
	/// A level above 0 plays the upgrade-completed clip; level 0 or below plays the equip-completed
	/// clip.
	/// </summary>
	protected void	PlaySfxCanSpeedUpUpgrade()
	{
		if (Visible && _AudioSource != null)
		{
			if (UpgradeLevel > 0)
				_AudioSource.playClip(_SfxUpgradeCompleted);
			else
				_AudioSource.playClip(_SfxEquipCompleted);
		}
	}
	
	protected void	PlaySfxCantSpeedUpUpgrade()
	{
		if (Visible && _AudioSource != null)
			_AudioSource.playClip(_SfxCantBuy);
	}

	protected void	PlaySfxUpgradeCompleted()
	{
		if (Visible && _AudioSource != null)
			_AudioSource.playClip(_SfxUpgradeCompleted);
	}

	protected void	PlaySfxEquipCompleted()
	{
		if (Visible && _AudioSource != null)
			_AudioSource.playClip(_SfxEquipCompleted);
	}

	private void	EvSpeedUpUpgrade(UpgradeManager.EShipEquipmentType eUpgradeType)
	{
		UpdateButtonState();

		if (eUpgradeType == _UpgradeType)
		{
			if (gameObject.activeSelf && GetComponent<AudioSource>() != null)
				GetComponent<AudioSource>().Play();

			if (EventSpeedUpUpgrade != null)
				EventSpeedUpUpgrade(this);
		}
	}
	
	private void	EvUpgradeCompleted(UpgradeManager.EShipEquipmentType eType, int nCurrentUpgrade, int nMaxUpgrade)
	{
		// Only the button of the completed type reacts. Level 0 plays the equip sound, a higher
		// level plays the upgrade sound, and a negative level plays neither.
		if (eType == _UpgradeType)
		{
			UpdateButtonState();

			if (_ShipEquipment != null)
				_ShipEquipment.EvUpgradeCompleted(this);
			
			if (UpgradeLevel == 0)
				PlaySfxEquipCompleted();
			if (UpgradeLevel > 0)
				PlaySfxUpgradeCompleted();
			
			if (EventUpgradeCompleted != null)
				EventUpgradeCompleted(this);
		}
	}

	/// <summary>
	/// Dispatches on the state set by the last UpdateButtonState, so a press doesn't recompute
	/// prices first.
	/// </summary>
	public override void	EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		switch (State)
		{
			case EState.TUTORIAL_FIRST_UPGRADE:		EvBtnPressedStateTutorialFirstUpgrade();	break;
			case EState.EQUIP_CAN_NOT:				EvBtnPressedStateEquipCant();				break;
			case EState.EQUIP_CAN:					EvBtnPressedStateEquipCan();				break;
			case EState.UPGRADE_CAN:				EvBtnPressedStateUpgradeCan();				break;
			case EState.UPGRADE_CAN_NOT:			EvBtnPressedStateUpgradeCant();				break;
			case EState.SPEEDUP_CAN:				EvBtnPressedStateSpeedUpCan();				break;
			case EState.SPEEDUP_CAN_NOT:			EvBtnPressedStateSpeedUpCant();				break;
			case EState.MAX:						EvBtnPressedStateMax();						break;
		}
	}

	private void EvBtnPressedStateTutorialFirstUpgrade()
	{
		PlaySfxCantBuyUpgrade();
		if (EventBtnPressedButTutorialNotCompleted != null)
			EventBtnPressedButTutorialNotCompleted(this);
	}

	/// <summary>
	/// Both price reads happen before StartUpgrade, so the deducted amount and the recorded amount
	/// come from the same state.
	/// </summary>
	private void EvBtnPressedStateEquipCan()
	{
		SaveGame.CurrentNumCollectedStars -= UpgradePrice;
		SaveGame.StarsSpentInShop += UpgradePrice;

		UpgradeManager.singleton.StartUpgrade(_UpgradeType);
		PlaySfxBuyEquip();
		
		// The first hangar upgrade moves the tutorial to SECOND_PLAY; the second completes it and
		// may award a bonus skin.
		if (TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
		{
			TutorialManager.Status = TutorialManager.EStatus.SECOND_PLAY;
		}
		else if (TutorialManager.Status == TutorialManager.EStatus.HANGAR_SECOND_UPGRADE)
		{
			TutorialManager.Status = TutorialManager.EStatus.COMPLETED;

			if (IDGameCenterWrapper.singleton.IsSkyForceAnniversaryInstalled())
			{
				SkinsManager.singleton.ShouldAwardBonusSkin = true;
				SkinsManager.singleton.AwardBonusSkin();
			}
		}
		// Every button, this one included, refreshes through EvBoughtUpgrade.
		if (EventBoughtUpgrade != null)
			EventBoughtUpgrade(this);
		
		// Continues into the speed-up handler, so each equip ends with a SpeedUpProduction call
		// and an EventSpeedUpUpgrade.
		EvBtnPressedStateSpeedUpCan();
	}

	private void EvBtnPressedStateEquipCant()
	{
		PlaySfxCantBuyUpgrade();
		if (EventTriedToBuyUpgradeButNoStars != null)
			EventTriedToBuyUpgradeButNoStars(this);
	}

	private void EvBtnPressedStateUpgradeCan()
	{
		SaveGame.CurrentNumCollectedStars -= UpgradePrice;
		SaveGame.StarsSpentInShop += UpgradePrice;

		UpgradeManager.singleton.StartUpgrade(_UpgradeType);
		// Same steps as equipping, but with the upgrade purchase sound.
		PlaySfxBuyUpgrade();
		
		if (TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
		{
			TutorialManager.Status = TutorialManager.EStatus.SECOND_PLAY;
		}
		else if (TutorialManager.Status == TutorialManager.EStatus.HANGAR_SECOND_UPGRADE)
		{
			TutorialManager.Status = TutorialManager.EStatus.COMPLETED;

			if (IDGameCenterWrapper.singleton.IsSkyForceAnniversaryInstalled())
			{
				SkinsManager.singleton.ShouldAwardBonusSkin = true;
				SkinsManager.singleton.AwardBonusSkin();
			}
		}

		if (EventBoughtUpgrade != null)
			EventBoughtUpgrade(this);

		// As with equipping, the purchase continues into the speed-up handler.
		EvBtnPressedStateSpeedUpCan();
	}

	private void EvBtnPressedStateUpgradeCant()
	{
		PlaySfxCantBuyUpgrade();
		if (EventTriedToBuyUpgradeButNoStars != null)
			EventTriedToBuyUpgradeButNoStars(this);
	}

	private void EvBtnPressedStateSpeedUpCan()
	{
		// No stars are deducted in this method. The call and the event that follows make every
		// button refresh through EvSpeedUpUpgrade.
		UpgradeManager.singleton.SpeedUpProduction(_UpgradeType);
		
		if (EventSpeedUpUpgrade != null)
			EventSpeedUpUpgrade(this);
	}
	
	/// <summary>
	/// The can't-afford states and MAX only play the refusal sound and raise their notification
	/// event.
	/// </summary>
	private void EvBtnPressedStateSpeedUpCant()
	{
		PlaySfxCantSpeedUpUpgrade();
		if (EventTriedToSpeedUpUpgradeButNoStars != null)
			EventTriedToSpeedUpUpgradeButNoStars(this);
	}

	private void EvBtnPressedStateMax()
	{
		PlaySfxCantBuyUpgrade();
		if (EventTriedToBuyUpgradeButMaxValue != null)
			EventTriedToBuyUpgradeButMaxValue(this);
	}
}
