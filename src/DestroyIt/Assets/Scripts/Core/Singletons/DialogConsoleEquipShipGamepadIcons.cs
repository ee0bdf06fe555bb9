/*
 * Shows the gamepad hint icons (select, switch, buy) that fit the selected equip-ship console
 * button, and fades the whole icon group with the dialog's flow. Button-selected events from the
 * technician, skin, start and powerup buttons switch the three icons and realign them. Showing the
 * dialog hides the group and attaches handlers for lottery completion and show-buttons; either one
 * fades the group in, and pressing start fades it out.
 */
using UnityEngine;

public class DialogConsoleEquipShipGamepadIcons : MonoBehaviour
{
	#region Variables

	public DialogFadeInOut _Fader;

    public GameObject _BtnSelect;
    public GameObject _BtnSwitch;
    public GameObject _BtnBuy;

	#endregion

	#region Behaviour

	private void Awake()
	{
        ButtonConsoleEquipShipTechnicians.EventButtonSelected += EvButtonSelectTechnicianSelected;
        ButtonConsoleEquipShipSkins.EventButtonSelected += EvButtonSelectSkinSelected;
        ButtonConsoleEquipShipStartGame.EventButtonSelected += EvButtonStartGameSelected;
        ButtonConsoleBuyPowerup.EventButtonSelected += EvButtonBuyPowerupSelected;

        DialogConsoleEquipShip.EventDialogShowed += EvDialogEquipShipShowed;
        DialogConsoleEquipShip.EventStartStagePressed += DialogConsoleEquipShip_EventStartStagePressed;
    }

    /// <summary>
    /// Also removes the lottery and show-buttons handlers that EvDialogEquipShipShowed attaches.
    /// Removing handlers that were never added has no effect.
    /// </summary>
    private void OnDestroy()
    {
        ButtonConsoleEquipShipTechnicians.EventButtonSelected -= EvButtonSelectTechnicianSelected;
        ButtonConsoleEquipShipSkins.EventButtonSelected -= EvButtonSelectSkinSelected;
        ButtonConsoleEquipShipStartGame.EventButtonSelected -= EvButtonStartGameSelected;
        ButtonConsoleBuyPowerup.EventButtonSelected -= EvButtonBuyPowerupSelected;

        DialogConsoleEquipShip.EventDialogShowed -= EvDialogEquipShipShowed;
        DlgEquipShipPowerupLottery.EventLotteryCompleted -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
        DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
        DialogConsoleEquipShip.EventStartStagePressed -= DialogConsoleEquipShip_EventStartStagePressed;
    }

    private void EvDialogEquipShipShowed(DialogConsoleEquipShip pDialog)
    {
        _Fader.SetVisible(false);
        // Remove-then-add keeps a single subscription per event across repeated dialog showings.
        DlgEquipShipPowerupLottery.EventLotteryCompleted -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
        DlgEquipShipPowerupLottery.EventLotteryCompleted += DlgEquipShipPowerupLottery_EventLotteryCompleted;
        DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
        DialogConsoleEquipShip.EventShowButtons += EvShowButtons;
    }

    private void EvShowButtons()
    {
        _Fader.Visible = true;
    }

    /// <summary>
    /// Detaches itself, so only the first lottery completion after a showing acts. The show-buttons
    /// handler stays attached.
    /// </summary>
    private void DlgEquipShipPowerupLottery_EventLotteryCompleted(int nPowerupID)
    {
        DlgEquipShipPowerupLottery.EventLotteryCompleted -= DlgEquipShipPowerupLottery_EventLotteryCompleted;
        _Fader.Visible = true;
    }

    /// <summary>
    /// Same stage-index rule as DialogConsoleEquipShip.IsBuyingPowerupsAvailable.
    /// </summary>
    public bool IsBuyingPowerupsAvailable()
    {
        return (GameSettings.SelectedStage != 5);
    }

    #endregion

    #region Button Callbacks

    /// <summary>
    /// The technician and skin buttons both show only the switch icon, since their gamepad press
    /// cycles choices.
    /// </summary>
    private void EvButtonSelectTechnicianSelected(ButtonConsoleEquipShipTechnicians pButton)
    {
        _BtnSelect.SetActive(false);
        _BtnSwitch.SetActive(true);
        _BtnBuy.SetActive(false);
        AlignIcons();
    }

    private void EvButtonSelectSkinSelected(ButtonConsoleEquipShipSkins pButton)
    {
        _BtnSelect.SetActive(false);
        _BtnSwitch.SetActive(true);
        _BtnBuy.SetActive(false);
        AlignIcons();
    }

    private void EvButtonStartGameSelected(ButtonConsoleEquipShipStartGame pButton)
    {
        _BtnSelect.SetActive(true);
        _BtnSwitch.SetActive(false);
        _BtnBuy.SetActive(false);
        AlignIcons();
    }

    /// <summary>
    /// Only the buy icon can show here, and only when the powerup button reports IsEquiped.
    /// Otherwise all three icons are off.
    /// </summary>
    private void EvButtonBuyPowerupSelected(ButtonConsoleBuyPowerup pButton)
    {
        _BtnSelect.SetActive(false);
        _BtnSwitch.SetActive(false);
        _BtnBuy.SetActive(pButton.IsEquiped);
        AlignIcons();
    }

    /// <summary>
    /// Realignment runs only if an AlignConsoleButtons component sits on the same object; without
    /// one the icons keep their current positions.
    /// </summary>
    private void AlignIcons()
    {
        AlignConsoleButtons alignButtons = GetComponent<AlignConsoleButtons>();
        if (alignButtons != null)
        {
            alignButtons.Align();
        }
    }

    /// <summary>
    /// Hides the hints once the stage is starting, since the button mover is disabled then.
    /// </summary>
    private void DialogConsoleEquipShip_EventStartStagePressed()
    {
        _Fader.Visible = false;
    }

	#endregion
}
