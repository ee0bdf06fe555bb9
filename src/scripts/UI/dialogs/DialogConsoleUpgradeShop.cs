/*
 * Console upgrade shop dialog listing eight upgrade buttons. Start registers them with the
 * TButtonsMover for navigation, initialises and hides the dialog. It is later shown either
 * directly or when the stage-select dialog finishes fading here, and every show re-runs Init.
 * Leaving through Back or ESC fades the screen in and stores which items are buyable in
 * PlayerPrefs. Once the fade covers the screen, it hides this dialog, opens the main menu or stage
 * select, then fades out. IsNewItemAvailable compares current buyability with that stored
 * snapshot.
 */
using UnityEngine;

public class DialogConsoleUpgradeShop : TDialog
{
	////////////////////////////////////////////////////////////////////////////////////////////////
	// static methods
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	public static event System.Action EventDialogBecameVisible;
	public static event System.Action EventEndFadingToDialogSelectStage;
	public static event System.Action EventEndFadingToDialogIAP;
	
	public static event System.Action EventShowDialog;	
	public static event System.Action EventHideDialog;
	
	public static event System.Action EventFirstEnter;
	public static event System.Action<UpgradeManager.EShipEquipmentType> EventTutorialCompleted;
	
	/// <summary>
	/// True when any item is buyable with the current stars but its flag was not 1 at the last
	/// exit. A missing key reads as 0, so before the first exit every buyable item counts as new.
	/// Example: Laser stored 0, the player now affords it, so the result is true. Each key must
	/// match the one InitCouldBuy writes for the same type.
	/// </summary>
	public bool IsNewItemAvailable
	{
		get
		{
			return 
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Shield, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_Shield", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.SingleShot, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_SShot", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.DoubleShot, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_DShot", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Missile, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_Missile", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Magnet, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_Magnet", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Laser, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_Laser", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.EnergyShield, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_EShield", 0) == 0)) ||
			(CheckIfCanBuy(UpgradeManager.EShipEquipmentType.MegaBomb, SaveGame.CurrentNumCollectedStars) && (PlayerPrefsWrapper.GetInt("Upgrade_CB_MBomb", 0) == 0))
			;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties in the Editor
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	[Header("Dialog Settings")]
	public AlignItemsHorizontal _AlignTextCurrentStars;
	public TextMesh _TextCurrentStars;
	public DialogFadeInOut _FaderCurrentNumStars;
	
	public TButtonsMover _ButtonsMover;
	public DialogFadeInOut _ScrollFadeInOut;
	
	public Animation _AnimRightWing;
	public Animation _AnimDialogShowed;
	
	[Header("Audio")]
	public AudioClip _SfxTutorialCompleted;
	
	[Header("Buttons")]
	public BtnBuyUpgrade _BtnUpgradeShield;
	public BtnBuyUpgrade _BtnUpgradeSingleShot;
	public BtnBuyUpgrade _BtnUpgradeDoubleShot;
	public BtnBuyUpgrade _BtnUpgradeMagnet;
	public BtnBuyUpgrade _BtnUpgradeMissile;
	public BtnBuyUpgrade _BtnUpgradeLaser;
	public BtnBuyUpgrade _BtnUpgradeEnergyShield;
	public BtnBuyUpgrade _BtnUpgradeMegaBomb;
	
	
	////////////////////////////////////////////////////////////////////////////////////////////////
	// Unity callbacks
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	public override void Awake()
	{
		base.Awake();
		
		// These are static events, so each subscription here is undone in OnDestroy.
		BtnBuyUpgrade.EventBoughtUpgrade									+= EvBoughtUpgrade;
		BtnBuyUpgrade.EventSpeedUpUpgrade									+= EvSpeedUpUpgrade;
		BtnBuyUpgrade.EventButtonSelected									+= EvBtnSelected;

		DialogConsoleSelectStage.EventEndFadingToUpgradeShop				+= EvDialogSelectStageEndFadingToUpgradeShop;
		
		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed		+= DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
	}
	
	public override void OnDestroy()
	{
		BtnBuyUpgrade.EventBoughtUpgrade									-= EvBoughtUpgrade;
		BtnBuyUpgrade.EventSpeedUpUpgrade									-= EvSpeedUpUpgrade;
		BtnBuyUpgrade.EventButtonSelected									-= EvBtnSelected;
		
		DialogConsoleSelectStage.EventEndFadingToUpgradeShop				-= EvDialogSelectStageEndFadingToUpgradeShop;
		
		DialogConsoleTutorialUpgradeShopFirstEnter.EventBtnBackPressed		-= DialogTutorialFirsEnterBtnBackToUpgradeShopPressed;
		
		base.OnDestroy();
	}
	
	protected override void Start ()
	{
		base.Start ();

		// Init sets focus through the mover by button name, so all buttons are registered before
		// it runs.
		_ButtonsMover.Init();
		_ButtonsMover.AddButton(_BtnUpgradeShield.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeSingleShot.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeDoubleShot.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeMagnet.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeMissile.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeLaser.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeEnergyShield.transform, -1);
		_ButtonsMover.AddButton(_BtnUpgradeMegaBomb.transform, -1);
		
		SetFocusOnComponent(_ButtonsMover);

		Init();
		
		// The dialog stays hidden until a ShowDialog call.
		HideDialog();
	}

	////////////////////////////////////////////////////////////////////////////////////////////////
	// Methods
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	public override void ShowDialog()
	{
		base.ShowDialog();
		
		if(EventShowDialog != null)
			EventShowDialog();
		
		// Removing before adding keeps a single subscription if the dialog is shown again before
		// the fade ends. The handler also removes itself when it runs.
		FadeScreen.EventEndHiding													-= EvFadeScreenEndHiding;
		FadeScreen.EventEndHiding													+= EvFadeScreenEndHiding;

		Init();
		
		// In the first-upgrade tutorial step the scroll and star counter stay hidden and the show
		// animation is skipped. DialogTutorialFirsEnterBtnBackToUpgradeShopPressed restores them
		// when the tutorial overlay is dismissed.
		if(TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE)
		{
			_ScrollFadeInOut.SetVisible(false);
			_FaderCurrentNumStars.SetVisible(false);
			
			if(EventFirstEnter != null)
				EventFirstEnter();
		}
		else
		{
			_AnimDialogShowed.Play();
		}
	}
	
	public override void HideDialog()
	{
		base.HideDialog();
		
		if(EventHideDialog != null)
			EventHideDialog();
	}

	/// <summary>
	/// Runs from Start and again on every ShowDialog, so buttons, the star label and focus are
	/// rebuilt each time the shop opens.
	/// </summary>
	private void Init()
	{
		_BtnUpgradeShield.Init();
		_BtnUpgradeSingleShot.Init();
		_BtnUpgradeDoubleShot.Init();
		_BtnUpgradeMagnet.Init();
		_BtnUpgradeMissile.Init();
		_BtnUpgradeMegaBomb.Init();
		_BtnUpgradeEnergyShield.Init();
		_BtnUpgradeLaser.Init();
		
		UpdateCurrentNumStars();
		
		// Until the tutorial is completed, focus starts on SingleShot, the item the first-upgrade
		// step expects; afterwards it starts on Shield.
		if(TutorialManager.IsCompleted)
			_ButtonsMover.SetFocus(_BtnUpgradeShield.name);
		else
			_ButtonsMover.SetFocus(_BtnUpgradeSingleShot.name);
	}

	protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
		// Routes by GameObject name, so a renamed button silently falls through; unmatched names
		// are ignored. The casts rely on the upgrade-named components being BtnBuyUpgrade.
		switch(coDialogComponent.name)
		{
			case "0_IAP":					EvBtnIAPPressed();																	break;
		
			case "1_shield":				EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "2_single_shot":			EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "3_double_shot":			EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "4_magnet":				EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "5_missile":				EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "6_laser":					EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "7_energy_shield":			EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
			case "8_mega_bomb":				EvBtnUpgradePressed((BtnBuyUpgrade)coDialogComponent);								break;
		}
	}
	
	public override void EvVirtualButtonPressed (GameInput.EVirtualButton eButton, int playerId)
	{
		base.EvVirtualButtonPressed (eButton, playerId);
		
		// Back on a pad takes the same path as ESC.
		if(eButton == GameInput.EVirtualButton.Back)
		{
			EvKeyESCPressed();
		}
	}
	
	protected bool CheckIfCanBuy(UpgradeManager.EShipEquipmentType eType, int nNumStars)
	{
		// Thin wrapper that lets IsNewItemAvailable pass the live star count to the manager.
		return UpgradeManager.singleton.CheckIfCanBuy(eType, nNumStars);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////
	// Event handlers
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void EvBtnIAPPressed()
	{
		// The IAP button only starts a screen fade here.
		FadeScreen.singleton.Visible = true;
	}
	
	protected void EvBtnUpgradePressed(BtnBuyUpgrade pButton)
	{
	}

	protected void EvBoughtUpgrade(BtnBuyUpgrade pButton)
	{
		// Gives navigation back to the button list and refreshes the star label, since the star
		// total may have changed.
		SetFocusOnComponent(_ButtonsMover);
		
		UpdateCurrentNumStars();
	}
	
	private void EvSpeedUpUpgrade(BtnBuyUpgrade pButton)
	{
		// A speed-up can also change the star total, so the label is refreshed.
		UpdateCurrentNumStars();
	}

	private void DialogTutorialFirsEnterBtnBackToUpgradeShopPressed()
	{
		// Restores what ShowDialog hid in its first-upgrade tutorial branch and plays the show
		// animation it skipped there.
		_ScrollFadeInOut.Visible = true;
		_FaderCurrentNumStars.Visible = true;

		_AnimDialogShowed.Play();
	}

	public override void EvKeyESCPressed()
	{
		// During both hangar tutorial steps leaving is refused, and only the disabled-button sound
		// plays.
		if(TutorialManager.Status != TutorialManager.EStatus.HANGAR_FIRST_UPGRADE && TutorialManager.Status != TutorialManager.EStatus.HANGAR_SECOND_UPGRADE)
		{
			base.EvKeyESCPressed();
			
			// Same de-duplication as in ShowDialog. EvFadeScreenEndShowing continues the exit once
			// the screen is fully covered.
			FadeScreen.EventEndShowing													-= EvFadeScreenEndShowing;
			FadeScreen.EventEndShowing													+= EvFadeScreenEndShowing;
			
			FadeScreen.singleton.Visible = true;
			
			// Takes the buyable snapshot that IsNewItemAvailable later compares against, and
			// clears the manager's just-completed markers.
			InitCouldBuy();
		}
		else
		{
			DialogManager.singleton.PlayDefaultSfxOnTouchDownDisabled();
		}
	}

	protected void EvFadeScreenEndHiding()
	{
		// One-shot handler: it unsubscribes so later fades don't raise EventDialogBecameVisible
		// again.
		FadeScreen.EventEndHiding													-= EvFadeScreenEndHiding;
	
		if(EventDialogBecameVisible != null)
			EventDialogBecameVisible();
	}

	protected void EvFadeScreenEndShowing()
	{
		FadeScreen.EventEndShowing													-= EvFadeScreenEndShowing;
		
		// Dialogs are swapped while the fade covers the screen, and the fade is hidden last to
		// reveal the new dialog.
		HideDialog();

		// The "MainMenu" scene returns to DialogMainMenu; any other scene goes to stage select.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
			DialogManager.singleton.ShowDialog("DialogMainMenu");
		else
			DialogManager.singleton.ShowDialog("DialogSelectStageConsole");
		
		if(EventEndFadingToDialogSelectStage != null)
			EventEndFadingToDialogSelectStage();
		
		FadeScreen.singleton.Visible = false;
	}
	
	protected void InitCouldBuy()
	{
		// Per item, stores 1 when buyable and 0 otherwise, under the keys IsNewItemAvailable
		// reads.
		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Shield))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Shield", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Shield", 0);

		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.SingleShot))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_SShot", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_SShot", 0);

		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.DoubleShot))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_DShot", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_DShot", 0);

		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Missile))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Missile", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Missile", 0);

		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Magnet))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Magnet", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Magnet", 0);

		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.Laser))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Laser", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_Laser", 0);

		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.EnergyShield))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_EShield", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_EShield", 0);
		
		if(UpgradeManager.singleton.CheckIfCanBuy(UpgradeManager.EShipEquipmentType.MegaBomb))
			PlayerPrefsWrapper.SetInt("Upgrade_CB_MBomb", 1);
		else
			PlayerPrefsWrapper.SetInt("Upgrade_CB_MBomb", 0);
		
		UpgradeManager.singleton.ClearJustCompleted();
	}

	private void ShowRemoteIcons(string strHindID)
	{
		PlayerPrefsWrapper.SetInt("ShowRemoteIcons_Pad", 1);
		PlayerPrefsWrapper.SetInt("ShowRemoteIcons_Remote", 1);

		PlayerPrefsWrapper.SetInt(strHindID, 1);
	}
	
	private void EvDialogSelectStageEndFadingToUpgradeShop(DialogConsoleSelectStage pDialog)
	{
		// The stage-select dialog has finished fading to this one, so this dialog is shown under
		// the cover before the fade is removed.
		ShowDialog();
		
		FadeScreen.singleton.Visible = false;
	}
	
	private void UpdateCurrentNumStars()
	{
		_TextCurrentStars.text = SaveGame.CurrentNumCollectedStars.ToString();
		// Realigns after the text changes, because the digit count changes the label's width.
		_AlignTextCurrentStars.Align();
	}
	
	private void EvBtnSelected(BtnBuyUpgrade pButton)
	{
		// Rewind before Play restarts the wing animation from its start, even if it is still
		// running.
		_AnimRightWing.Rewind();
		_AnimRightWing.Play();
	}
}
