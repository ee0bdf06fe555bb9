/*
 * Stage-select button for the home base. It is always playable, takes its name from a localization
 * key, and mirrors IsSelected and Visible onto its StageIconHomeBase. It raises static events for
 * losing selection (before the base change), gaining selection (after it) and being pressed. Each
 * time the stage dialog shows, it lights the new-item icon if UpgradeManager has something new to
 * buy or the tutorial is at either hangar upgrade step.
 */
using com.ootii.Messages;
using UnityEngine;

public class BtnSelectHomeBase : BtnSelectStage
{
    [Header("BtnSelectHomeBase Settings")]
    public StageIconHomeBase _StageIcon;

    static public event System.Action<BtnSelectHomeBase> EventButtonUnselected;
    static public event System.Action<BtnSelectHomeBase> EventButtonSelected;
    static public event System.Action<BtnSelectHomeBase> EventButtonPressed;

    public override bool IsPlayable
    {
        get
        {
            return true;
        }
    }

    public override Vector3 StageIconLocalPosition
    {
        get
        {
            return _StageIcon.LocalPosition;
        }
    }

    public override bool IsSelected 
    { 
        get 
        { 
            return base.IsSelected; 
        }
        set 
        { 
            base.IsSelected = value;
            _StageIcon.Selected = value;
        } 
    }

    public override bool Visible
    {
        get
        {
            return base.Visible;
        }
        set
        {
            base.Visible = value;
            _StageIcon.Visible = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        DialogConsoleSelectStage.EventDialogShowed += EvDialogSelectStageShowed;
    }

    protected override void OnDestroy()
    {
        DialogConsoleSelectStage.EventDialogShowed -= EvDialogSelectStageShowed;
        base.OnDestroy();
    }

    public override void Init( int nStageNr , DialogConsoleSelectStage coDialog)
	{
        // Does not call base.Init. It stores the stage number and localized name directly, then
        // starts unselected.
        m_nStageNr = nStageNr;
        _Name.text = TSingleton<LocalizationManager>.singleton.GetText("ID_GM_019");
 
        SetSelected(false);
	}

    /// <summary>
    /// Intentionally empty, so the Refresh call on dialog show has no effect for this button.
    /// </summary>
    public override void Refresh()
    {
        
    }

    public override void InitStatus(DialogConsoleSelectStage coDialog)
    {
        base.InitStatus(coDialog);
    }

    protected override void SetSelected(bool bSelected)
    {
        // Checked before base.SetSelected clears IsSelected, so the unselect event fires only on a
        // real true-to-false change.
        if (!bSelected && IsSelected && EventButtonUnselected != null)
        {
            EventButtonUnselected(this);
        }
        
        base.SetSelected(bSelected);

        if(bSelected && EventButtonSelected != null)
        {
            EventButtonSelected(this);
        }
    }

    void EvDialogSelectStageShowed(DialogConsoleSelectStage pDialog)
    {
        // Refresh is empty here, so only the new-item icon update below has any effect.
        Refresh();

        _StageIcon.IconNewItemAvailableVisible = TSingleton<UpgradeManager>.singleton.IsNewThingToBuy || TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE || TutorialManager.Status == TutorialManager.EStatus.HANGAR_SECOND_UPGRADE;
    }

    public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        // Always passes -1 to the base, whatever playerId was given.
        base.EvGamePadBtnDown(performAction, -1);
        // Pressing hides the new-item icon until the next dialog show re-evaluates it.
        _StageIcon.IconNewItemAvailableVisible = false;

        PlaySfxOnTouchDownActive();

        if (EventButtonPressed != null)
        {
            EventButtonPressed(this);
        }
    }
}
