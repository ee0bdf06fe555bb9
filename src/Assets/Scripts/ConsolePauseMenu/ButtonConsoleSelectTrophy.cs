using UnityEngine;

/// <summary>
/// Button to inform the dialog what skeleton has the focuse and what boss to show
/// </summary>
public class ButtonConsoleSelectTrophy : ButtonConsoleSelectOption
{
    #region EVENTS
    /// <summary>
    /// Fires the event button unselected.
    /// </summary>
    public static event System.Action<ButtonConsoleSelectTrophy> EventButtonUnselected;

    /// <summary>
    /// Fires the event button selected.
    /// </summary>
    public static event System.Action<ButtonConsoleSelectTrophy> EventButtonSelected;
    #endregion

    [Header("Boss Data")]
    public string _BossID;
    public string _LIDBossName;

    private bool m_bUnlocked = false;

    #region PROPERTIES
    /// <summary>
    /// Holds the state read at the last Init. It is not refreshed when the save data changes.
    /// </summary>
    public bool IsUnlocked
    {
        get
        {
            return m_bUnlocked;
        }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake ();
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Init()
    {
        // The button can only be used for a boss already killed on Normal. Enabled is set before
        // base.Init runs.
        m_bUnlocked = IsBossKilled(EGameDifficulty.Normal, _BossID);
        Enabled = m_bUnlocked;
        base.Init();
    }

    /// <summary>
    /// Same unlock rule and key formats as BestiaryTrophyController. A change to one must be copied
    /// to the others.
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

    protected override void SetSelected (bool bSelected)
	{
		// Checked before base.SetSelected, while IsSelected still holds the old state. Unselected
		// therefore fires only on a real change from selected.
		if (bSelected == false && IsSelected == true)
		{
			if (EventButtonUnselected != null)
			{
				EventButtonUnselected(this);
			}
		}

		base.SetSelected (bSelected);

		// Fires after the base update, on every call with true, even when the button was already
		// selected.
		if (bSelected == true)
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
    }
    #endregion
}
