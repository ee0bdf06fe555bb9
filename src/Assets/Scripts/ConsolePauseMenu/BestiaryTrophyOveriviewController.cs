/*
 * Manages the overview entry of the trophies menu with the same save-based lock check as single
 * trophies, but reacts only to the overview button. Awake and OnDestroy add and remove the same
 * static handlers. Each time the trophies dialog is shown, the unlocked or locked visual is picked
 * from saved progress for the string _BossID. Selecting the overview button shows the fader, plays
 * the optional selection animation and raises EventGotFocus. Unselecting it hides the fader and
 * raises EventLostFocus.
 */
using UnityEngine;

public class BestiaryTrophyOveriviewController : MonoBehaviour 
{
    [Header("States")]
    public GameObject _Unlocked = null;
    public GameObject _Locked = null;
    public Animation _AnimSelected;

    [Header("Fader")]
    public DialogFadeInOut _Fader = null;

    [Header("Boss Settings")]
    public string _BossID;

    private bool m_bUnlocked = false;

    #region EVENTS
    public static event System.Action<BestiaryTrophyOveriviewController> EventGotFocus = null;
    public static event System.Action<BestiaryTrophyOveriviewController> EventLostFocus = null;
    #endregion

    #region METHODS
    public void Awake()
    {
        DialogConsoleTrophies.EventShowed += EvDialogTrophiesShowed;
        ButtonConsoleSelectTrophyOverview.EventButtonSelected += EvButtonSelectTrophyOverviewSelected;
        ButtonConsoleSelectTrophyOverview.EventButtonUnselected += EvButtonSelectTrophyOverviewUnselected;
    }

    public void OnDestroy()
    {
        DialogConsoleTrophies.EventShowed -= EvDialogTrophiesShowed;
        ButtonConsoleSelectTrophyOverview.EventButtonSelected -= EvButtonSelectTrophyOverviewSelected;
        ButtonConsoleSelectTrophyOverview.EventButtonUnselected -= EvButtonSelectTrophyOverviewUnselected;
    }

    /// <summary>
    /// Returns true only when "Stage&lt;id&gt;Status" equals 2 and the secure counter
    /// "BossKills_&lt;id&gt;_&lt;n&gt;" is positive, where n is (int)difficulty; both reads default
    /// to 0.
    /// </summary>
    private bool IsBossKilled(EGameDifficulty difficulty, string strBossID)
    {
        // Form key for checking
        string consoleKeySufix = string.Empty  + strBossID + "_" + (int)difficulty;

        // Boss killed bool
        bool stageCompleted = false;

        
        if (PlayerPrefsWrapper.GetInt("Stage" + strBossID + "Status", 0) == 2)
            stageCompleted = true;


        // If killed, don't bother checking the actual killcount
        if(stageCompleted)
        {
            if (PlayerPrefsWrapper.GetIntSecure("BossKills_" + consoleKeySufix, 0) > 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    private void EvDialogTrophiesShowed(DialogConsoleTrophies pDialog)
    {
        // Only the Normal difficulty counter decides the unlocked state.
        m_bUnlocked = IsBossKilled(EGameDifficulty.Normal, _BossID);
        _Unlocked.SetActive(m_bUnlocked);
        _Locked.SetActive(!m_bUnlocked);
    }

    /// <summary>
    /// No ID check: every overview controller reacts to every overview button.
    /// </summary>
    private void EvButtonSelectTrophyOverviewUnselected(ButtonConsoleSelectTrophyOverview pButton)
    {
        _Fader.Visible = false;
        if (EventLostFocus != null)
        {
            EventLostFocus(this);
        }
    }

    private void EvButtonSelectTrophyOverviewSelected(ButtonConsoleSelectTrophyOverview pButton)
    {
        _Fader.Visible = true;
        // The selection animation is optional and is skipped when unassigned.
        if (_AnimSelected != null)
        {
            _AnimSelected.Play();
        }
        if (EventGotFocus != null)
        {
            EventGotFocus(this);
        }
    }
    #endregion
}
