/*
 * Keeps a star-count readout in step with the equip-ship console. It subscribes in Awake to static
 * events from the dialog, its buttons and the powerup lottery, and removes the same handlers in
 * OnDestroy. Each handler only toggles the star fader or refreshes the count. Where a handler
 * shows the fader, visibility follows SaveGame.HasUpgradedAnyPowerup, while the skin, technician
 * and start-game-pressed handlers hide it.
 */
using UnityEngine;

public class DialogConsoleEquipShipInfo : MonoBehaviour
{
	public DialogFadeInOut	_FaderNumStars;

	public TextMesh			_CurrentNumStars;
	public AlignItemsHorizontal	_AlignCurrentNumStars;



	/// <summary>
	/// The events are static, so they keep references to this component through its handlers;
	/// OnDestroy must remove every one added here, or a destroyed instance would still be called.
	/// </summary>
	void Awake()
	{
		DialogConsoleEquipShip.EventDialogShowed			+= EvDialogShowed;
		DialogConsoleEquipShip.EventShowButtons 			+= EvShowButtons;
		ButtonConsoleEquipShipTechnicians.EventButtonSelected	+= EvButtonSelectTechnicianSelected;
		ButtonConsoleEquipShipSkins.EventButtonSelected		+= EvButtonSelectSkinSelected;
		ButtonConsoleEquipShipStartGame.EventButtonSelected	+= EvButtonStartGameSelected;
		ButtonConsoleBuyPowerup.EventButtonSelected		+= EvButtonBuyPowerupSelected;
		DlgEquipShipPowerupLottery.EventLotteryCompleted	+= DlgEquipShipPowerupLottery_EventLotteryCompleted;

		ButtonConsoleEquipShipStartGame.EventButtonPressed	+= ButtonConsoleEquipShipStartGame_EventButtonPressed;
	}

	void OnDestroy()
	{
		DialogConsoleEquipShip.EventDialogShowed			-= EvDialogShowed;		
		DialogConsoleEquipShip.EventShowButtons 			-= EvShowButtons;
		ButtonConsoleEquipShipTechnicians.EventButtonSelected	-= EvButtonSelectTechnicianSelected;
		ButtonConsoleEquipShipSkins.EventButtonSelected		-= EvButtonSelectSkinSelected;
		ButtonConsoleEquipShipStartGame.EventButtonSelected	-= EvButtonStartGameSelected;
		ButtonConsoleEquipShipStartGame.EventButtonPressed	-= ButtonConsoleEquipShipStartGame_EventButtonPressed;
		ButtonConsoleBuyPowerup.EventButtonSelected		-= EvButtonBuyPowerupSelected;
		DlgEquipShipPowerupLottery.EventLotteryCompleted	-= DlgEquipShipPowerupLottery_EventLotteryCompleted;
	}

	void Start()
	{
		_CurrentNumStars.text	= SaveGame.CurrentNumCollectedStars.ToString();
		// Realign after every text change, since the number of digits changes the width the layout
		// has to fit.
		_AlignCurrentNumStars.Align();
	}



    void ButtonConsoleEquipShipStartGame_EventButtonPressed(ButtonConsoleEquipShipStartGame obj)
    {
        _FaderNumStars.Visible = false;
    }

    void EvButtonSelectTechnicianSelected(ButtonConsoleEquipShipTechnicians pButton)
	{
		_FaderNumStars.Visible	= false;
	}

	void EvButtonSelectSkinSelected(ButtonConsoleEquipShipSkins pButton)
	{
		_FaderNumStars.Visible	= false;
	}

	void EvButtonStartGameSelected(ButtonConsoleEquipShipStartGame pButton)
	{
        _FaderNumStars.Visible  = SaveGame.HasUpgradedAnyPowerup;
	}

	/// <summary>
	/// Each showing of the dialog starts with the counter hidden; later handlers decide whether it
	/// returns.
	/// </summary>
	void EvDialogShowed(DialogConsoleEquipShip pDialog)
	{
		_FaderNumStars.SetVisible(false);
	}

	void EvShowButtons()
	{
		_FaderNumStars.Visible	= SaveGame.HasUpgradedAnyPowerup;
	}

	/// <summary>
	/// A purchase may have changed the star total, so the text and its alignment are refreshed here
	/// as well as in Start.
	/// </summary>
	void EvButtonBuyPowerupSelected(ButtonConsoleBuyPowerup pButton)
	{
		_FaderNumStars.Visible	= SaveGame.HasUpgradedAnyPowerup;
		_CurrentNumStars.text	= SaveGame.CurrentNumCollectedStars.ToString();
		_AlignCurrentNumStars.Align();
	}

	void DlgEquipShipPowerupLottery_EventLotteryCompleted(int nPowerupID)
	{
        _FaderNumStars.Visible = SaveGame.HasUpgradedAnyPowerup;
	}
}
