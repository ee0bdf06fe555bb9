/*
 * Shows the name and positives of the co-op player's selected skin. The panel is hidden when the
 * dialog opens. It fades in once a second player exists, reported either by the dialog's
 * EventCreatedCoopPlayer or by EventPlayerCreated for Player.secondPlayer, provided skins apply.
 * The text follows SelectedSkinCoop and is left unchanged while that is null.
 */
using UnityEngine;

public class PanelEquipShipSelectedSkinPlayerTwo : MonoBehaviour
{
	public DialogFadeInOut		_Fader;

	public TextMesh				_Name;
	public TextMesh				_Positives;
	public TextMesh				_Negatives;



	void Awake()
	{
		DialogConsoleEquipShip.EventDialogShowed				+= EvDialogEquipShipShowed;
		DialogConsoleEquipShip.EventCreatedCoopPlayer			+= EvCreatedCoopPlayer;
		ButtonConsoleEquipShipStartGame.EventButtonPressed		+= EvButtonStartGamePressed;
		Player.EventSkinChangeComplete							+= EvSkinChangeComplete;
        Player.EventPlayerCreated                               += Player_EventPlayerCreated;
		ButtonConsoleEquipShipSkins.EventNextSkinSelected		+= EvNextSkinSelected;
	}

    /// <summary>
    /// Filters player creation down to Player.secondPlayer, which then takes the same path as the
    /// dialog's co-op event.
    /// </summary>
    void Player_EventPlayerCreated(Player obj)
    {
        if (obj == Player.secondPlayer)
        {
            EvCreatedCoopPlayer();
        }
    }


	void OnDestroy()
	{
		DialogConsoleEquipShip.EventDialogShowed				-= EvDialogEquipShipShowed;
		DialogConsoleEquipShip.EventCreatedCoopPlayer			-= EvCreatedCoopPlayer;
		ButtonConsoleEquipShipStartGame.EventButtonPressed		-= EvButtonStartGamePressed;
		Player.EventPlayerCreated                               -= Player_EventPlayerCreated;
		Player.EventSkinChangeComplete							-= EvSkinChangeComplete;
		ButtonConsoleEquipShipSkins.EventNextSkinSelected		-= EvNextSkinSelected;

		DlgEquipShipPowerupLottery.EventLotteryCompleted		-= DlgEquipShipPowerupLottery_EventLotteryCompleted;
	}
	
	void EvDialogEquipShipShowed(DialogConsoleEquipShip pDialog)
	{
		_Fader.SetVisible(false);

		// The text is filled only when skins apply and a co-op skin is selected; otherwise the
		// previous text stays.
		if (HasCollectedAnySkin && TSingleton<SkinsManager>.singleton.SelectedSkinCoop != null)
		{
			_Name.text		= TSingleton<SkinsManager>.singleton.SelectedSkinCoop.ShipName;
			_Positives.text	= TSingleton<SkinsManager>.singleton.SelectedSkinCoop.ShipPositives;
		}
	}

	void DlgEquipShipPowerupLottery_EventLotteryCompleted(int nPowerupID)
	{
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

	void EvCreatedCoopPlayer()
	{
		// Refreshes the text before fading in; with no co-op skin selected, the old text remains.
		if (HasCollectedAnySkin)
		{
			EvSkinChangeComplete();
			_Fader.Visible	= true;
		}
	}
	
	void EvSkinChangeComplete()
	{
		// A null co-op skin leaves the text unchanged; unlike the main player panel, this handler
		// does not fade the panel in.
		if (TSingleton<SkinsManager>.singleton.SelectedSkinCoop == null)
			return;
		_Name.text		= TSingleton<SkinsManager>.singleton.SelectedSkinCoop.ShipName;
		_Positives.text	= TSingleton<SkinsManager>.singleton.SelectedSkinCoop.ShipPositives;
	}



	bool HasCollectedAnySkin
	{
		get 
		{ 
			// Same rule as the main player panel: false in the Christmas tournament.
			return	TSingleton<SkinsManager>.singleton.HasCollectedAnySkin && 
				!(GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT && GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS); 
		}
	}
}
