/*
 * A console button on the equip-ship dialog that steps the chosen technician through the unlocked
 * ones each time its gamepad button goes down. When the dialog is shown, it copies the list of
 * unlocked technician IDs and finds the index of the technician already selected, so cycling
 * starts from there. It also attaches handlers for the three extra-powerup-from-card events, which
 * redraw and reveal it. It is hidden after Init until the dialog raises EventShowButtons or a card
 * event, and hides again when start is pressed. Selection changes go out through static events,
 * which the gamepad icons listen to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class ButtonConsoleEquipShipTechnicians : ButtonConsoleSelectOption
{
    /// <summary>
    /// Position in m_vUnlockedTechniciansID of the active technician. If the active technician's ID
    /// is not in the list, it keeps its previous value, which starts at 0.
    /// </summary>
    private int m_nSelectedTechnicianIndex = 0;

    /// <summary>
    /// Empty until the dialog is first shown with a technician unlocked, so gamepad presses before
    /// then change nothing.
    /// </summary>
    private List<int> m_vUnlockedTechniciansID = new List<int>();


    public static event Action EventNextTechnicianSelected;

    public static event Action<ButtonConsoleEquipShipTechnicians> EventButtonUnselected;

    public static event Action<ButtonConsoleEquipShipTechnicians> EventButtonSelected;

    /// <summary>
    /// False during the Christmas tournament whatever the unlocks are, so the button never shows
    /// there.
    /// </summary>
    private bool AnyTechnicianUnlocked
    {
        get { return TechniciansManager.singleton.AnyTechnicianUnlocked && !((GameSettings.SelectedStageType == GameSettings.EStageType.TOURNAMENT) && (GameSettings.SelectedTournamentType == Tournament.ETourtnamentType.CHRISTMAS)); }
    }

    protected override void Awake()
    {
        base.Awake();

        DialogConsoleEquipShip.EventDialogShowed += EvDialogEquipShipShowed;
        ButtonConsoleEquipShipStartGame.EventButtonPressed += EvBtnStartPressed;
        DialogConsoleEquipShip.EventShowButtons += EvShowButtons;
    }

    /// <summary>
    /// Also detaches the card-event handlers that EvDialogEquipShipShowed may have added. Removing
    /// a handler that was never added does nothing in C#.
    /// </summary>
    void OnDestroy()
    {
        DialogConsoleEquipShip.EventDialogShowed -= EvDialogEquipShipShowed;
        ButtonConsoleEquipShipStartGame.EventButtonPressed -= EvBtnStartPressed;
        DialogConsoleEquipShip.EventExtraLaserFromCard -= EvExtraPowerupFromCard;
        DialogConsoleEquipShip.EventExtraEnergyShieldFromCard -= EvExtraPowerupFromCard;
        DialogConsoleEquipShip.EventExtraMegabombFromCard -= EvExtraPowerupFromCard;
        DialogConsoleEquipShip.EventShowButtons -= EvShowButtons;
    }

    /// <summary>
    /// Reapplies the current selection state, which raises EventButtonSelected again if the button
    /// is selected, then makes the button visible.
    /// </summary>
    private void EvExtraPowerupFromCard()
    {
        SetSelected(IsSelected);
        Visible = true;
    }

    private void EvBtnStartPressed(ButtonConsoleEquipShipStartGame pButton)
    {
        Visible = false;
    }

    public override void Init()
    {
        base.Init();
        // Starts hidden. EvShowButtons or a card powerup event reveals it later.
        SetVisible(false);
    }

    private void EvShowButtons()
    {
        if (AnyTechnicianUnlocked)
        {
            Visible = true;
        }
    }

    private void EvDialogEquipShipShowed(DialogConsoleEquipShip pDialog)
    {
        if (AnyTechnicianUnlocked)
        {
            // Copied into a new list, so the cycling index walks a fixed snapshot taken at show
            // time.
            m_vUnlockedTechniciansID = new List<int>(TechniciansManager.singleton.GetAllUnlockedTechnicians());
            if (m_vUnlockedTechniciansID.Count > 0)
            {
                int nCurrentTechnicianID = TechniciansManager.singleton.SelectedTechnician._CopilotNumber;
                for (int n = 0; n < m_vUnlockedTechniciansID.Count; n++)
                {
                    if (m_vUnlockedTechniciansID[n] == nCurrentTechnicianID)
                    {
                        m_nSelectedTechnicianIndex = n;
                        break;
                    }
                }
            }

            // Removing before adding means repeated dialog showings leave exactly one subscription
            // per event instead of stacking duplicates.
            DialogConsoleEquipShip.EventExtraLaserFromCard -= EvExtraPowerupFromCard;
            DialogConsoleEquipShip.EventExtraEnergyShieldFromCard -= EvExtraPowerupFromCard;
            DialogConsoleEquipShip.EventExtraMegabombFromCard -= EvExtraPowerupFromCard;

            DialogConsoleEquipShip.EventExtraLaserFromCard += EvExtraPowerupFromCard;
            DialogConsoleEquipShip.EventExtraEnergyShieldFromCard += EvExtraPowerupFromCard;
            DialogConsoleEquipShip.EventExtraMegabombFromCard += EvExtraPowerupFromCard;
        }
    }

    protected override void SetSelected(bool bSelected)
    {
        // Unselected fires only on a real change from selected to unselected, and before the base
        // class updates IsSelected.
        if ((!bSelected) && (IsSelected))
        {
            if (EventButtonUnselected != null)
            {
                EventButtonUnselected(this);
            }
        }

        base.SetSelected(bSelected);

        // Selected fires on every call with true, even when the button was already selected.
        if (bSelected)
        {
            if (EventButtonSelected != null)
            {
                EventButtonSelected(this);
            }
        }
    }

    public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        base.EvGamePadBtnDown(performAction, playerId);
        // Wraps around. With 3 IDs and index 2, the increment gives 3, which resets to 0.
        if (m_vUnlockedTechniciansID.Count > 0)
        {
            m_nSelectedTechnicianIndex++;
            if (m_nSelectedTechnicianIndex >= m_vUnlockedTechniciansID.Count)
            {
                m_nSelectedTechnicianIndex = 0;
            }

            TechniciansManager.singleton.SelectTechnician(m_vUnlockedTechniciansID[m_nSelectedTechnicianIndex], false);

            if (EventNextTechnicianSelected != null)
            {
                EventNextTechnicianSelected();
            }
        }
    }
}
