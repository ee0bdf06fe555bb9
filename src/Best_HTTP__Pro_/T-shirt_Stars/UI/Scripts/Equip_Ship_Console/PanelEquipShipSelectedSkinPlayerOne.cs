/*
 * Shows the name and positives of the main player's selected skin on the equip-ship console.
 * Opening the dialog hides the panel and, when skins apply, fills the text and subscribes to
 * show-buttons and a one-shot lottery-completion handler, either of which fades the panel in.
 * Choosing the next skin fades the panel out, and a finished skin change refreshes the text and
 * fades it back in.
 */
using UnityEngine;

public class PanelEquipShipSelectedSkinPlayerOne : MonoBehaviour
{
	public DialogFadeInOut		_Fader;

	public TextMesh				_Name;
	public TextMesh				_Positives;
	public TextMesh				_Negatives;



	void Awake()
	{
		DialogConsoleEquipShip.EventDialogShowed				+= EvDialogEquipShipShowed;
		ButtonConsoleEquipShipStartGame.EventButtonPressed		+= EvButtonStartGamePressed;
		Player.EventSkinChangeComplete							+= EvSkinChangeComplete;
		ButtonConsoleEquipShipSkins.EventNextSkinSelected		+= EvNextSkinSelected;
	}

	void OnDestroy()
	{
		DialogConsoleEquipShip.EventDialogShowed				-= EvDialogEquipShipShowed;
		ButtonConsoleEquipShipStartGame.EventButtonPressed		-= EvButtonStartGamePressed;
		Player.EventSkinChangeComplete							-= EvSkinChangeComplete;
		ButtonConsoleEquipShipSkins.EventNextSkinSelected		-= EvNextSkinSelected;

		// These two handlers are added only in EvDialogEquipShipShowed; removing a handler that
		// was never added has no effect.
		DlgEquipShipPowerupLottery.EventLotteryCompleted		-= DlgEquipShipPowerupLottery_EventLotteryCompleted;
		DialogConsoleEquipShip.EventShowButtons 				-= EvShowButtons;
	}


	void EvDialogEquipShipShowed(DialogConsoleEquipShip pDialog)
	{
		_Fader.SetVisible(false);

        if (HasCollectedAnySkin)
        {
            _Name.text      = TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer.ShipName;
            _Positives.text = TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer.ShipPositives;

            // Removing before adding keeps a single subscription when the dialog is shown more
            // than once.
            DlgEquipShipPowerupLottery.EventLotteryCompleted   -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
            DlgEquipShipPowerupLottery.EventLotteryCompleted   += DlgEquipShipPowerupLottery_EventLotteryCompleted;

			DialogConsoleEquipShip.EventShowButtons 			-= EvShowButtons;
			DialogConsoleEquipShip.EventShowButtons 			+= EvShowButtons;
         }
	}

	void EvShowButtons()
	{
		_Fader.Visible = true;
	}

	void DlgEquipShipPowerupLottery_EventLotteryCompleted(int nPowerupID)
	{
		// The handler unsubscribes itself, so only the first lottery after the dialog opens shows
		// the panel this way.
		DlgEquipShipPowerupLottery.EventLotteryCompleted	-= DlgEquipShipPowerupLottery_EventLotteryCompleted;
		_Fader.Visible	= true;
	}

	void EvButtonStartGamePressed(ButtonConsoleEquipShipStartGame pButton)
	{
		_Fader.Visible	= false;
	}

	void EvNextSkinSelected()
	{
		_Fader.Visible	= false;
	}

	void EvSkinChangeComplete()
	{
		_Name.text		= TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer.ShipName;
		_Positives.text	= TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer.ShipPositives;

		_Fader.Visible	= true;
	}



	bool HasCollectedAnySkin
	{
		// False in the Christmas tournament even when skins have been collected.
		get 
		{ 
			return	TSingleton<SkinsManager>.singleton.HasCollectedAnySkin && 
					!(GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS); 
		}
	}
}
