using UnityEngine;


/// <summary>
/// Keeps the tutorial state of the player and stores it in the player preferences.
/// </summary>
public class TutorialManager
{
    /// <summary>
    /// Possible tutorial state
    /// </summary>
    public enum EStatus
    {
        /// <summary>Tutorial is complete</summary>
        COMPLETED = 0,
        /// <summary>This is the first entry in the game so far. We would like to initiate the tutorial</summary>
        FIRST_PLAY = 2,
        /// <summary>FIRST_PLAY tutorial finished playing successfully</summary>
        HANGAR_FIRST_UPGRADE = 1,
        /// <summary>The tutorial play was forced to quit. We want to play the tutorial next time</summary>
        SECOND_PLAY = 3,
        /// <summary>Had the opportunity to upgrade. Need second round of tutorial</summary>
        HANGAR_SECOND_UPGRADE = 4
    }

    #region Events

    public static event System.Action EventTutorialCompleted;

    #endregion

    #region Properties

    /// <summary>
    /// Get the completion state of the tutorial
    /// </summary>
    public static bool IsCompleted
    {
        get
        {
            return m_eStatus == EStatus.COMPLETED;
        }
    }

    /// <summary>
    /// Store/extract the player serialization state
    /// </summary>
    public static EStatus Status
    {
        set
        {
            m_eStatus = value;
            // Reads back the field assigned just above, so that assignment must come first. The
            // raw enum number is what gets saved, so renumbering EStatus changes the meaning of
            // existing saves.
            PlayerPrefsWrapper.SetInt("TutorialStatus", (int)Status);
            if(value == EStatus.COMPLETED &&
                EventTutorialCompleted != null)
            {
                // Raised on every set to COMPLETED, even when already completed. It never fires
                // from the static constructor, because subscribing runs that constructor first.
                EventTutorialCompleted();
            }
        }
        get
        {
            return m_eStatus;
        }
    }

    #endregion

    #region Members

    // Current tutorial state of the player
    private static EStatus m_eStatus;

    #endregion //Members

    #region Constructor

    /// <summary>
    /// Initialize with a FIRST_PLAY state, then load the stored state
    /// </summary>
    static TutorialManager()
    {
        m_eStatus = EStatus.FIRST_PLAY;
        // A missing key loads as COMPLETED, and the loaded value is written back.
        Status = (EStatus)PlayerPrefsWrapper.GetInt("TutorialStatus", (int)EStatus.COMPLETED);
    }

    #endregion

    #region Interface

    /// <summary>
    /// Resets state to first play
    /// </summary>
    public static void ResetSave()
    {
        Status = EStatus.FIRST_PLAY;
    }

    #endregion //Interface
}
