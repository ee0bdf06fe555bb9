/*
 * Drives the pause menu's side panels from static button events. The exit, music, sfx and resume
 * panels each show themselves and raise their own static focus events when their button is
 * selected, and hide when it is unselected. Pressing the exit button hides the exit panel and
 * fades in the confirm panel; pressing No fades the confirm panel out and shows the exit panel
 * again. The medals panel fades in and out with the resume panel's visibility, and at Start it
 * fills a selected-difficulty panel with the stage's saved mission states and multipliers. Every
 * class that subscribes to these static events does so in Awake and removes its handlers in
 * OnDestroy, because a static event would otherwise keep calling a destroyed panel.
 */
using Rewired;
using System;
using UnityEngine;

/// <summary>
/// Exit option panel. Its visibility follows the exit button's selection, and it swaps places with
/// the confirm panel when exit or No is pressed.
/// </summary>
public class PanelPauseMenuExit : PanelPauseMenu
{
    /// <summary>
    /// Raised after the panel has been selected and shown. The event is static, so listeners
    /// receive focus changes from any instance.
    /// </summary>
    public static event Action<PanelPauseMenuExit> EventGotFocus;
    public static event Action<PanelPauseMenuExit> EventLostFocus;

    protected sealed override void Awake()
    {
        base.Awake();

        // Selection drives visibility: selecting the exit button shows this panel, and unselecting
        // it hides the panel.
        ButtonPauseMenuExit.EventButtonSelected += EvBtnSelected;
        ButtonPauseMenuExit.EventButtonUnselected += EvBtnUnselected;

        // The exit and No presses toggle between this panel and the confirm panel, which listens
        // to the same two events.
        ButtonPauseMenuExit.EventButtonPressed += EvBtnExitPressed;
        ButtonPauseMenuExitNo.EventButtonPressed += EvBtnExitNoPressed;
    }

    protected sealed override void OnDestroy()
    {
        ButtonPauseMenuExit.EventButtonSelected -= EvBtnSelected;
        ButtonPauseMenuExit.EventButtonUnselected -= EvBtnUnselected;

        ButtonPauseMenuExit.EventButtonPressed -= EvBtnExitPressed;
        ButtonPauseMenuExitNo.EventButtonPressed -= EvBtnExitNoPressed;

        base.OnDestroy();
    }

    private void EvBtnSelected(ButtonPauseMenuExit pButton)
    {
        // IsSelected is set before Show so that a Show override that checks it, as
        // PanelPauseMenuResume's does, lets the panel appear.
        IsSelected = true;
        Show();

        if (EventGotFocus != null)
        {
            EventGotFocus(this);
        }
    }

    private void EvBtnUnselected(ButtonPauseMenuExit pButton)
    {
        Hide();

        if (EventLostFocus != null)
        {
            EventLostFocus(this);
        }
    }

    private void EvBtnExitPressed(ButtonPauseMenuExit pButton)
    {
        // Hides the panel while the confirm panel fades in. No focus event is raised for this
        // hide.
        Hide();
    }

    private void EvBtnExitNoPressed(ButtonPauseMenuExitNo pButton)
    {
        // Cancelling the exit marks the panel selected again and shows it, undoing the hide done
        // on the exit press.
        IsSelected = true;
        Show();
    }
}

/// <summary>
/// Confirm-exit panel, shown only through its fader. It is hidden whenever the pause menu opens,
/// faded in on an exit press and faded out on a No press.
/// </summary>
public class PanelPauseMenuExitConfirm : MonoBehaviour
{
    public DialogFadeInOut _Fader;

    void Awake()
    {
        DialogConsolePauseMenu.EventDialogShowed += EvDialogPauseMenuShowed;
        ButtonPauseMenuExit.EventButtonPressed += EvBntExitPressed;
        ButtonPauseMenuExitNo.EventButtonPressed += EvBntCancelExitPressed;
    }

    void OnDestroy()
    {
        DialogConsolePauseMenu.EventDialogShowed -= EvDialogPauseMenuShowed;
        ButtonPauseMenuExit.EventButtonPressed -= EvBntExitPressed;
        ButtonPauseMenuExitNo.EventButtonPressed -= EvBntCancelExitPressed;
    }

    private void EvDialogPauseMenuShowed(DialogConsolePauseMenu pDialog)
    {
        // Resets the fader to hidden each time the pause dialog is shown, so a confirm panel left
        // open on an earlier pause starts hidden.
        _Fader.SetVisible(false);
    }

    private void EvBntExitPressed(ButtonPauseMenuExit pButton)
    {
        _Fader.Visible = true;
    }

    private void EvBntCancelExitPressed(ButtonPauseMenuExitNo pButton)
    {
        _Fader.Visible = false;
    }
}

/// <summary>
/// Medals panel. Its fader follows the resume panel's visibility, and at Start it hands the current
/// stage's mission states to the difficulty panel.
/// </summary>
public class PanelPauseMenuMedals : MonoBehaviour
{
    public DialogFadeInOut _Fader;
    public PanelPauseMenuSelectedDifficulty _DifficultyPanel;

    /// <summary>
    /// Mission states for the current stage. InitMissions replaces this with a fresh instance
    /// before it is used.
    /// </summary>
    private DialogConsoleSelectDifficulty.MissionsData m_tMissions = new DialogConsoleSelectDifficulty.MissionsData();

    void Awake()
    {
        PanelPauseMenuResume.EventBecameVisible += EvPanelResumeBecameVisible;
        PanelPauseMenuResume.EventBecameInvisible += EvPanelResumeBecameInvisible;
        DialogConsolePauseMenu.EventDialogShowed += EvDialogPauseMenuShowed;
    }

    void Start()
    {
        // Start runs after every Awake, so the missions are read before the difficulty panel is
        // initialised with them. The third argument is the stage's saved hi-score, read under a
        // key built from the normal-stage prefix, the stage number and _HiS, with 0 as the
        // default.
        InitMissions(GameSettings.SelectedDifficulty, GameSettings.SelectedStage);
        _DifficultyPanel.Init(m_tMissions, GameSettings.SelectedStage, PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + GameSettings.SelectedStage + "_HiS", 0));
    }

    void OnDestroy()
    {
        PanelPauseMenuResume.EventBecameVisible -= EvPanelResumeBecameVisible;
        PanelPauseMenuResume.EventBecameInvisible -= EvPanelResumeBecameInvisible;
        DialogConsolePauseMenu.EventDialogShowed -= EvDialogPauseMenuShowed;
    }

    private void InitMissions(EGameDifficulty eDifficulty, int nStageNr)
    {

        m_tMissions = new DialogConsoleSelectDifficulty.MissionsData();
        // Reads the saved status of the four missions. Each is stored as an int under a key from
        // MissionsManager.GetNameForMission and cast to EMissionStatus; a missing key yields 0.
        for (int i = 0; i < 4; i++)
        {
            m_tMissions.SetMissionState(i, (MissionsManager.EMissionStatus)PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nStageNr, i, eDifficulty, GameSettings.EStageType.NORMAL), 0));
        }
    }

    private void EvDialogPauseMenuShowed(DialogConsolePauseMenu pDialog)
    {
        // Starts hidden on every pause-dialog show, until the resume panel reports that it became
        // visible.
        _Fader.SetVisible(false);
    }

    private void EvPanelResumeBecameVisible(PanelPauseMenuResume pPanel)
    {
        // The medals fader follows the resume panel: it fades in while that panel is visible and
        // fades out when it hides.
        _Fader.Visible = true;
    }

    private void EvPanelResumeBecameInvisible(PanelPauseMenuResume pPanel)
    {
        _Fader.Visible = false;
    }
}

/// <summary>
/// Music option panel. It shows itself and raises its focus events when the music button is
/// selected or unselected; it has no press handling.
/// </summary>
public class PanelPauseMenuMusic : PanelPauseMenu
{
    public static event Action<PanelPauseMenuMusic> EventGotFocus;
    public static event Action<PanelPauseMenuMusic> EventLostFocus;

    protected sealed override void Awake()
    {
        base.Awake();

        ButtonPauseMenuMusic.EventButtonSelected += EvBtnSelected;
        ButtonPauseMenuMusic.EventButtonUnselected += EvBtnUnselected;
    }

    protected sealed override void OnDestroy()
    {
        ButtonPauseMenuMusic.EventButtonSelected -= EvBtnSelected;
        ButtonPauseMenuMusic.EventButtonUnselected -= EvBtnUnselected;

        base.OnDestroy();
    }

    private void EvBtnSelected(ButtonPauseMenuMusic pButton)
    {
        IsSelected = true;
        Show();

        if (EventGotFocus != null)
        {
            EventGotFocus(this);
        }
    }

    private void EvBtnUnselected(ButtonPauseMenuMusic pButton)
    {
        Hide();

        if (EventLostFocus != null)
        {
            EventLostFocus(this);
        }
    }
}

/// <summary>
/// Resume panel with guarded Show and Hide. It reports actual visibility changes through
/// EventBecameVisible and EventBecameInvisible, which the medals panel uses to fade with it.
/// </summary>
public class PanelPauseMenuResume : PanelPauseMenu
{
    public static event Action<PanelPauseMenuResume> EventGotFocus;
    public static event Action<PanelPauseMenuResume> EventLostFocus;
    public static event Action<PanelPauseMenuResume> EventBecameVisible;
    public static event Action<PanelPauseMenuResume> EventBecameInvisible;

    protected sealed override void Awake()
    {
        base.Awake();

        ButtonPauseMenuResume.EventButtonSelected += EvBtnSelected;
        ButtonPauseMenuResume.EventButtonUnselected += EvBtnUnselected;
    }

    protected sealed override void OnDestroy()
    {
        ButtonPauseMenuResume.EventButtonSelected -= EvBtnSelected;
        ButtonPauseMenuResume.EventButtonUnselected -= EvBtnUnselected;

        base.OnDestroy();
    }

    private void EvBtnSelected(ButtonPauseMenuResume pButton)
    {
        IsSelected = true;
        Show();

        if (EventGotFocus != null)
        {
            EventGotFocus(this);
        }
    }

    private void EvBtnUnselected(ButtonPauseMenuResume pButton)
    {
        Hide();

        if (EventLostFocus != null)
        {
            EventLostFocus(this);
        }
    }

    protected sealed override void Show()
    {
        // Shows only when m_pSelectedPanel is null and the panel is selected. Otherwise the call
        // does nothing and EventBecameVisible is not raised.
        if (m_pSelectedPanel == null && IsSelected)
        {
            base.Show();

            if (EventBecameVisible != null)
            {
                EventBecameVisible(this);
            }
        }        
    }

    protected sealed override void Hide()
    {
        // Only a visible panel is hidden and reports EventBecameInvisible, so listeners get one
        // event per actual hide. A Hide on an already hidden panel just clears IsSelected.
        if (Visible == true)
        {
            base.Hide();

            if (EventBecameInvisible != null)
            {
                EventBecameInvisible(this);
            }
        }
        else
        {
            IsSelected = false;
        }        
    }
}

/// <summary>
/// Fills the pause menu header with the stage label and difficulty name. For normal stages it also
/// fills the four mission rows and the points and stars multipliers; tournament stages show only
/// the tournament label.
/// </summary>
public class PanelPauseMenuSelectedDifficulty : MonoBehaviour
{
    /// <summary>
    /// Serialized rows for the four missions plus the two multiplier labels. Init expects _Missions
    /// and the container's missions each to have at least four entries.
    /// </summary>
    [Serializable]
    public class MissionsData
    {
        public TextMesh _PointsMultiplier;
        public TextMesh _StarsMultiplier;
        [ArrayPrettyIndexer(1, "Mission")]
        public MissionSettings[] _Missions = new MissionSettings[4];

        public void Init(DialogConsoleSelectDifficulty.MissionsData coMissionsData, MissionsManager.LevelMissionsContainer coMissionsInfo, PanelPauseMenuSelectedDifficulty coPanel, int nPointsMultiplier, int nStarsMultiplier)
        {
            for (int i = 0; i < 4; i++)
            {
                // A mission counts as done when it is completed or just completed. Done missions
                // take the container's completed icon and the completed colour; the others take
                // the panel's default icon and the not-completed colour.
                _Missions[i]._Icon.SetMaterialKeepAlpha(coMissionsData.IsCompleted(i) || coMissionsData.IsJustCompleted(i) ? coMissionsInfo._Missions[i]._MaterialIconMissionCompleted : coPanel._DefaultIconNotCompleted);
                _Missions[i]._MissionDescription.text = coMissionsInfo._Missions[i].Description;
                _Missions[i]._MissionDescription.SetColorKeepAlpha(coMissionsData.IsCompleted(i) || coMissionsData.IsJustCompleted(i) ? coPanel._ColorMissionDescriptionCompleted : coPanel._ColorMissionDescriptionNotCompleted);
            }

            // Multipliers are shown with an x prefix, so 8 becomes x8.
            _PointsMultiplier.text = "x" + nPointsMultiplier;
            _StarsMultiplier.text = "x" + nStarsMultiplier;
        }
    }

    [Serializable]
    public class MissionSettings
    {
        public Renderer _Icon;
        public TextMesh _MissionDescription;
    }

    public TextMesh _TextSelectedStage;
    public TextMesh _TextStageHiScore;
    public AlignItemsHorizontal _AlignSelectedStage;
    public Material _DefaultIconNotCompleted;

    public GameObject _MissionsStatusRoot;

    public Color _ColorMissionDescriptionCompleted = Color.white;
    public Color _ColorMissionDescriptionNotCompleted = Color.white;

    public string _LIDDifficultyNormal;
    public string _LIDDifficultyHard;
    public string _LIDDifficultyInsane;
    public string _LIDDifficultyNightmare;

    public MissionsData _SelectedDiffilcultyMissions = new MissionsData();

    #region Localization
    [Header("Localization")]
    public string _LocalizationStageID = "ID_M_026";
    public string _LIDTournament = "ID_M_008";
    #endregion

    // Private
    private DialogConsoleSelectDifficulty.MissionsData m_tMissionsData;
    private MissionsManager.LevelMissionsContainer m_MissionsInfo;
    
    public void Init(DialogConsoleSelectDifficulty.MissionsData tMissions, int nStageNr, int nStageHiScore)
    {
        if (!GameSettings.IsSelectedTournamentStage)
        {
            // Normal stages turn the mission rows and the second text line back on, since a
            // tournament stage may have hidden them.
            _MissionsStatusRoot.SetActive(true);
            _TextStageHiScore.gameObject.SetActive(true);

            // Stage + HiScore
            // Stage Nr
            if (nStageNr < 14)
            {
                // Stages below 14 show a two-digit number, so stage 5 reads 05. Higher stages show
                // B plus the number minus 13, so stage 15 reads B2.
                _TextSelectedStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LocalizationStageID) + " " + nStageNr.ToString("D2");
            }
            else
            {
                _TextSelectedStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LocalizationStageID) + " B" + (nStageNr - 13).ToString();
            }

            // Difficulty
            switch (GameSettings.SelectedDifficulty)
            {
                // The difficulty name goes into _TextStageHiScore after a dash. A difficulty not
                // listed here leaves that text as it was.
                case EGameDifficulty.Normal:
                    _TextStageHiScore.text = " - " + TSingleton<LocalizationManager>.singleton.GetText(_LIDDifficultyNormal);
                    break;
                case EGameDifficulty.Hard:
                    _TextStageHiScore.text = " - " + TSingleton<LocalizationManager>.singleton.GetText(_LIDDifficultyHard);
                    break;
                case EGameDifficulty.Insane:
                    _TextStageHiScore.text = " - " + TSingleton<LocalizationManager>.singleton.GetText(_LIDDifficultyInsane);
                    break;
                case EGameDifficulty.Nightmare:
                    _TextStageHiScore.text = " - " + TSingleton<LocalizationManager>.singleton.GetText(_LIDDifficultyNightmare);
                    break;
                default:
                    break;
            }

            // Missions
            m_tMissionsData = tMissions;
            // Stage numbers are one-based while the missions container index is zero-based, hence
            // nStageNr - 1.
            m_MissionsInfo = TSingleton<MissionsManager>.singleton.GetMissionsContainer(nStageNr - 1, GameSettings.EStageType.NORMAL);
            int nPointsMultiplier = 1;
            int nStarsMultiplier = 1;
            // The points multiplier is the difficulty base plus one per completed mission: Hard
            // with two missions completed gives 6 + 2 = 8.
            nPointsMultiplier = GetDifficultyPointsMultiplier(GameSettings.SelectedDifficulty) + tMissions.NumCompleted;
            nStarsMultiplier = GetDifficultyStarsMultiplier(GameSettings.SelectedDifficulty);

            _SelectedDiffilcultyMissions.Init(m_tMissionsData, m_MissionsInfo, this, nPointsMultiplier, nStarsMultiplier);

            // Re-aligns the stage label layout after its text has changed; the tournament branch
            // does the same.
            _AlignSelectedStage.Align();
        }
        else
        {
            // Tournament stages hide the mission rows and the second text line, and label the
            // stage with the tournament text instead.
            _MissionsStatusRoot.SetActive(false);
            _TextStageHiScore.gameObject.SetActive(false);

            _TextSelectedStage.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDTournament);            

            _AlignSelectedStage.Align();
        }
    }

    /// <summary>
    /// Base points multiplier per difficulty, rising by 5 per step from 1 for Normal to 16 for
    /// Nightmare. Any other value gets 1.
    /// </summary>
    private int GetDifficultyPointsMultiplier(EGameDifficulty eDifficulty)
    {
        switch (eDifficulty)
        {
            case EGameDifficulty.Normal:
                return 1;
            case EGameDifficulty.Hard:
                return 6;
            case EGameDifficulty.Insane:
                return 11;
            case EGameDifficulty.Nightmare:
                return 16;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Stars multiplier from the global difficulty settings, rounded to the nearest int, so 2.4
    /// becomes 2. Any other value gets 1.
    /// </summary>
    private int GetDifficultyStarsMultiplier(EGameDifficulty eDifficulty)
    {
        switch (eDifficulty)
        {
            case EGameDifficulty.Normal:
                return Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyNormal.starsMultiplier);
            case EGameDifficulty.Hard:
                return Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyHard.starsMultiplier);                
            case EGameDifficulty.Insane:
                return Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyInsane.starsMultiplier);
            case EGameDifficulty.Nightmare:
                return Mathf.RoundToInt(TSingleton<GlobalGameData>.singleton.difficultyNightmare.starsMultiplier);
            default:
                return 1;
        }
    }
}

/// <summary>
/// Sound-effects option panel, using the same selection-to-visibility pattern as the music panel.
/// </summary>
public class PanelPauseMenuSfx : PanelPauseMenu
{
    public static event Action<PanelPauseMenuSfx> EventGotFocus;
    public static event Action<PanelPauseMenuSfx> EventLostFocus;
    protected sealed override void Awake()
    {
        base.Awake();

        ButtonPauseMenuSfx.EventButtonSelected += EvBtnSelected;
        ButtonPauseMenuSfx.EventButtonUnselected += EvBtnUnselected;
    }

    protected sealed override void OnDestroy()
    {
        ButtonPauseMenuSfx.EventButtonSelected -= EvBtnSelected;
        ButtonPauseMenuSfx.EventButtonUnselected -= EvBtnUnselected;

        base.OnDestroy();
    }

    private void EvBtnSelected(ButtonPauseMenuSfx pButton)
    {
        IsSelected = true;
        Show();

        if (EventGotFocus != null)
        {
            EventGotFocus(this);
        }
    }

    private void EvBtnUnselected(ButtonPauseMenuSfx pButton)
    {
        Hide();

        if (EventLostFocus != null)
        {
            EventLostFocus(this);
        }
    }
}
