/*
 * Shows player one's selected technician name and description on the equip-ship screen, fading the
 * panel with the dialog flow. When the equip-ship dialog shows, the panel hides at once. If a
 * technician may be shown, it fills both texts and arms two one-off listeners, lottery completed
 * and show buttons, either of which fades it back in. Picking the next technician refreshes the
 * texts and shows the panel, and pressing start hides it. Every subscription made here, including
 * the ones added at show time, is removed in OnDestroy.
 */
using UnityEngine;

public class PanelEquipShipSelectedTechnicianPlayerOne : MonoBehaviour
{
	public DialogFadeInOut _Fader;
	public TextMesh _Name;
	public TextMesh _Description;

	public SOColor _ColorNameNone;
	public SOColor _ColorNameNotNone;

	#region Member Variables
	/// <summary>
	/// True when the manager reports any unlocked technician, except in the Christmas tournament,
	/// where the panel stays hidden even with technicians unlocked.
	/// </summary>
	private bool AnyTechnicianUnlocked { get { return TSingleton<TechniciansManager>.singleton.AnyTechnicianUnlocked
			&& !(GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT
					&& GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS); } }
	#endregion

	#region built-ins
	private void Awake()
	{
		DialogConsoleEquipShip.EventDialogShowed += EvDialogEquipShipShowed;
		ButtonConsoleEquipShipStartGame.EventButtonPressed += EvButtonStartGamePressed;
		ButtonConsoleEquipShipTechnicians.EventNextTechnicianSelected += EvNextTechnicianSelected;
	}

    private void OnDestroy()
    {
		DialogConsoleEquipShip.EventDialogShowed -= EvDialogEquipShipShowed;
		ButtonConsoleEquipShipStartGame.EventButtonPressed -= EvButtonStartGamePressed;
		ButtonConsoleEquipShipTechnicians.EventNextTechnicianSelected -= EvNextTechnicianSelected;
		DlgEquipShipPowerupLottery.EventLotteryCompleted -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
		DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
	}
	#endregion

	#region Event Handlers
	private void EvDialogEquipShipShowed( DialogConsoleEquipShip pDialog )
	{
		// Hidden immediately; it comes back only through EvShowButtons, lottery completion or a
		// technician change.
		_Fader.SetVisible( false );

		if( AnyTechnicianUnlocked )
		{
			// The name colour marks whether a real technician is chosen: the NotNone colour when
			// one is selected, the None colour otherwise.
			if (TSingleton<TechniciansManager>.singleton.IsTechnicianSelected) {
				_Name.SetColorKeepAlpha(_ColorNameNotNone);
            } else {
				_Name.SetColorKeepAlpha(_ColorNameNone);
			}

			_Name.text = TSingleton<TechniciansManager>.singleton.SelectedTechnicianName;
			_Description.text = TSingleton<TechniciansManager>.singleton.SelectedTechnicianDescription;

			// Remove-then-add keeps exactly one subscription when the dialog is shown repeatedly,
			// so the handler never fires twice for one event.
			DlgEquipShipPowerupLottery.EventLotteryCompleted -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
			DlgEquipShipPowerupLottery.EventLotteryCompleted += DlgEquipShipPowerupLottery_EventLotteryCompleted;
			DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
			DialogConsoleEquipShip.EventShowButtons += EvShowButtons;
		}
	}

	private void EvShowButtons()
    {
		_Fader.Visible = true;
    }

	private void DlgEquipShipPowerupLottery_EventLotteryCompleted( int nPowerupID )
	{
		// One-shot: it unsubscribes itself, so later lotteries do not re-show the panel until the
		// dialog is shown again and re-arms it.
		DlgEquipShipPowerupLottery.EventLotteryCompleted -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
		_Fader.Visible = true;
	}

	private void EvButtonStartGamePressed( ButtonConsoleEquipShipStartGame pButton )
	{
		_Fader.Visible = false;
	}

	private void EvNextTechnicianSelected()
    {
		// Unlike EvDialogEquipShipShowed, this path does not check AnyTechnicianUnlocked before
		// filling and showing the panel.
		if (TSingleton<TechniciansManager>.singleton.IsTechnicianSelected) {
			_Name.SetColorKeepAlpha(_ColorNameNotNone);
		} else {
			_Name.SetColorKeepAlpha(_ColorNameNone);
		}

		_Name.text = TSingleton<TechniciansManager>.singleton.SelectedTechnicianName;
		_Description.text = TSingleton<TechniciansManager>.singleton.SelectedTechnicianDescription;
		_Fader.Visible = true;
	}
	#endregion
}
