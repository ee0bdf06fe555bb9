/*
 * Shows one boss trophy in the console pause menu, switching between its unlocked and locked
 * visuals and spinning it while its button has focus. Awake subscribes to static events of the
 * trophies dialog and of both selection buttons, and OnDestroy removes the same handlers. Each
 * time the dialog is shown, the unlocked state is recomputed from saved progress. A trophy button
 * whose boss ID matches enables the rotator and raises EventGotFocus, and unselecting it disables
 * the rotator and raises EventLostFocus. Selecting any trophy button fades the fader in, while
 * selecting the overview button fades it out.
 */
using UnityEngine;

public class BestiaryTrophyController : MonoBehaviour 
{
    [Header("States")]
    public GameObject _Unlocked = null;
    public GameObject _Locked = null;

    [Header("Roots")]
	/// <summary>
	/// Transform for the object to update its position.
	/// </summary>
    public Transform _FocusGameObject = null;

    [Header("Boss Settings")]
    public int _BossID = 0;
    public DialogFadeInOut _Fader = null;
    public RotateLocalEuler _Rotator = null;

    /// <summary>
    /// Result of the last unlock check, refreshed only when the trophies dialog is shown.
    /// </summary>
    private bool m_bUnlocked = false;

    #region EVENTS   
    /// <summary>
    /// Static, so subscribers hear from every trophy instance and must use the passed instance to
    /// tell them apart.
    /// </summary>
    public static event System.Action<BestiaryTrophyController> EventGotFocus = null;
    public static event System.Action<BestiaryTrophyController> EventLostFocus = null;
    #endregion

    #region METHODS
    public void Awake()
    {
        // These are static events, so each subscription here must be removed in OnDestroy or the
        // destroyed component stays in the invocation lists.
        DialogConsoleTrophies.EventShowed += EvDialogTrophiesShowed;
        ButtonConsoleSelectTrophy.EventButtonSelected += EvButtonSelectTrophySelected;
        ButtonConsoleSelectTrophy.EventButtonUnselected += EvButtonSelectTrophyUnselected;
        ButtonConsoleSelectTrophyOverview.EventButtonSelected += EvButtonSelectTrophyOverviewSelected;
    }

    public void OnDestroy()
    {
        DialogConsoleTrophies.EventShowed -= EvDialogTrophiesShowed;
        ButtonConsoleSelectTrophy.EventButtonSelected -= EvButtonSelectTrophySelected;
        ButtonConsoleSelectTrophy.EventButtonUnselected -= EvButtonSelectTrophyUnselected;
        ButtonConsoleSelectTrophyOverview.EventButtonSelected -= EvButtonSelectTrophyOverviewSelected;
    }

    private void EvDialogTrophiesShowed(DialogConsoleTrophies pDialog)
    {
        // Only Normal difficulty is checked, so kills stored only under another difficulty's key
        // leave the trophy locked.
        m_bUnlocked = IsBossKilled(EGameDifficulty.Normal);
        _Unlocked.SetActive(m_bUnlocked);
        _Locked.SetActive(!m_bUnlocked);
        // The fader starts hidden each time the dialog opens and appears once a trophy button is
        // selected.
        _Fader.SetVisible(false);
    }

    private void EvButtonSelectTrophyUnselected(ButtonConsoleSelectTrophy pButton)
    {
        // Every trophy hears every unselection; only the one with the matching boss ID stops
        // rotating.
        if (pButton._BossID == _BossID.ToString())
        {
            _Rotator.enabled = false;
            if (EventLostFocus != null)
            {
                EventLostFocus(this);
            }
        }
    }

    /// <summary>
    /// Raises the event button select trophy selected event.
    /// </summary>
    /// <param name="pButton">P button.</param>
    private void EvButtonSelectTrophySelected(ButtonConsoleSelectTrophy pButton)
    {
        // Runs before the ID check, so selecting any trophy button shows the fader on every
        // trophy, while only the matching one rotates and takes focus.
        _Fader.Visible = true;
        if (pButton._BossID == _BossID.ToString())
        {
            _Rotator.enabled = true;
            if (EventGotFocus != null)
            {
                EventGotFocus(this);
            }
        }
    }

    private void EvButtonSelectTrophyOverviewSelected(ButtonConsoleSelectTrophyOverview pButton)
    {
        _Fader.Visible = false;
    }

    /// <summary>
    /// True only when "Stage&lt;id&gt;Status" reads 2 and the secure counter
    /// "BossKills_&lt;id&gt;_&lt;n&gt;" is above 0, where n is (int)difficulty; both reads pass 0
    /// as the default. With _BossID 3 the keys are "Stage3Status" and "BossKills_3_" plus that
    /// number.
    /// </summary>
    private bool IsBossKilled(EGameDifficulty difficulty)
    {
        // Form key for checking
        string consoleKeySufix = "" + _BossID + "_" + (int)difficulty;

        // Boss killed bool
        bool stageCompleted = false;

        
        if (PlayerPrefsWrapper.GetInt("Stage" + _BossID + "Status", 0) == 2)
            stageCompleted = true;


        // If killed, don't bother checking the actual killcount
        if(stageCompleted)
        {
            // The kill counter is read only after the stage status check passes; a completed stage
            // with no recorded kill still returns false.
            if (PlayerPrefsWrapper.GetIntSecure("BossKills_" + consoleKeySufix, 0) > 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    #endregion
}
