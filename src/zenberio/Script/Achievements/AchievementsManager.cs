/*
 * Keeps 33 achievement flags, fills them at start from the platform achievement service or a saved
 * local flag, and hooks game events only for achievements still open, reporting each one when its
 * condition is met. Awake loads a saved counter and subscribes login and quit handlers;
 * SingletonStart then calls Init, which fills the flags and subscribes the checks. Most check
 * handlers unsubscribe themselves after reporting. Achievement IDs are "SFRA_" plus the one-based
 * flag index padded to two digits, so flag 4 becomes "SFRA_05".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsManager : TSingleton<AchievementsManager>
{
    /// <summary>
    /// Loaded from key "AchMNumDO" in Awake and written back on pause and on quit; no other code
    /// here changes it.
    /// </summary>
    private int m_nNumDestructableObjects;
    public int _NumDestructableObjectes = 1;
    private const int TOTAL_NUM_STAGES = 13;
    /// <summary>
    /// Flag i stands for achievement ID i + 1; Init sets every entry before any handler reads it.
    /// </summary>
    private bool[] m_tAchievementsStatus = new bool[33];   

    protected override void Awake()
    {
        base.Awake();

        // Only the active singleton instance loads the counter and subscribes, so a duplicate
        // instance adds no handlers.
        if (this == singleton)
        {
            m_nNumDestructableObjects = PlayerPrefsWrapper.GetIntSecure("AchMNumDO", 0);
            IDGameCenterWrapper.EventLogInSuccess += EvLogInToGCSuccess;
            SystemManager.EventOnApplicationQuit += EvOnApplicationQuit;
        }       
    }

    protected override void SingletonStart()
    {
        Init();
    }

    protected override void OnDestroy()
    {
        // The quit handler is removed here on its own because UnregisterEvents does not remove it.
        if (this == singleton)
        {            
            UnregisterEvents();
            SystemManager.EventOnApplicationQuit -= EvOnApplicationQuit;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Saves the counter only when the app goes to the background; resuming writes nothing.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
		if (bPause)
		{
			PlayerPrefsWrapper.SetIntSecure("AchMNumDO", m_nNumDestructableObjects);
		}
    }

    private void EvOnApplicationQuit()
    {
        PlayerPrefsWrapper.SetIntSecure("AchMNumDO", m_nNumDestructableObjects);
    }

    private void EvLogInToGCSuccess()
    {
        
    }

    private void Init()
    {
        for (int i = 0; i < m_tAchievementsStatus.Length; i++)
        {
            // A flag is set if the service reports the achievement done or the key "ACH_JU_<n>"
            // holds 1; for i = 0 this checks "SFRA_01" and "ACH_JU_1", and the local key has no
            // zero padding.
            m_tAchievementsStatus[i] = TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted("SFRA_" + (i + 1).ToString("D2")) || PlayerPrefsWrapper.GetIntSecure("ACH_JU_" + (i + 1).ToString(), 0) == 1;
        }
        if (!m_tAchievementsStatus[1])
        {
            DialogConsoleSelectStage.EventTournamentStarted += EvCheckTournamentStarted;
        }
        if (!m_tAchievementsStatus[2])
        {
        }
        if (!m_tAchievementsStatus[5])
        {
            // If every skin is already collected, the handler is called at once with null so the
            // achievement is reported without waiting for an event.
            if (!TSingleton<SkinsManager>.singleton.CollectedAllSkins)
            {
                SkinsManager.EventCollectedSkin += EvCheckCollectedAllShipsParts;
                SkinsManager.EventNewSkinFromCloud += EvCheckCollectedAllShipsParts;
            }
            else
            {
                // Overload resolution picks the one-parameter handler for this call.
                EvCheckCollectedAllShipsParts(null);
            }
        }
        if (!m_tAchievementsStatus[6])
        {
            if (!TSingleton<CardsManager>.singleton.AllCardsCollected)
            {
                CardsManager.EventCollectedCard += EvCheckCollectedAllCards;
                CardsManager.EventNewCardFromCloud += EvCheckCollectedAllCards;
            }
            else
            {
                EvCheckCollectedAllCards(null);
            }
        }
        if (!m_tAchievementsStatus[9])
        {
            Stage.EventStageCompleted += ChecAllStagesCompletedOnNightmare;
            Stage.EventGameOver += ChecAllStagesCompletedOnNightmare;
        }
        // These are the nine flags the per-skin check can set (skin numbers 1 to 9);
        // TOTAL_NUM_STAGES is used here as flag index 13.
        if (!m_tAchievementsStatus[0] || !m_tAchievementsStatus[7] || !m_tAchievementsStatus[8] || !m_tAchievementsStatus[10] || !m_tAchievementsStatus[11] || 
            !m_tAchievementsStatus[12] || !m_tAchievementsStatus[TOTAL_NUM_STAGES] || !m_tAchievementsStatus[14] || !m_tAchievementsStatus[15])
        {
            Stage.EventStageCompleted += CheckCompletedAllStagesWithCurrentShip;
        }

        // Flags 3, 16 and 17 belong to Insane stage indices 13, 14 and 15 in
        // CheckStageCompletedOnInsane.
        if (!m_tAchievementsStatus[3] || !m_tAchievementsStatus[16] || !m_tAchievementsStatus[17])
        {
            DialogConsoleSelectStage.EventIntroAwardMedalsCompleted += CheckStageCompletedOnInsane;
        }

        if (!m_tAchievementsStatus[4])
        {
            Stage.EventStageCompleted += EvStage5CheckAllEnemiesDestroyed;
        }

        // Flags 20 to 32 belong to Insane stage indices 0 to 12; removing before adding keeps a
        // single subscription even if the handler was already added above.
        for (int i = 20; i < 33; i++)
        {
            if (!m_tAchievementsStatus[i])
            {
                DialogConsoleSelectStage.EventIntroAwardMedalsCompleted -= CheckStageCompletedOnInsane;
                DialogConsoleSelectStage.EventIntroAwardMedalsCompleted += CheckStageCompletedOnInsane;
                break;
            }
        }

        // Subscribed in every case, since it replays locally saved completions.
        DialogConsoleStageSummary.EventStartAnimation += ReportAchievements;
    }

    /// <summary>
    /// Unregistering first stops Init from subscribing handlers a second time; Init then reloads
    /// every flag.
    /// </summary>
    public void Reset()
    {
        UnregisterEvents();
        Init();
    }

    /// <summary>
    /// Removes each handler Init can add; in C#, removing a delegate that is not subscribed does
    /// nothing. The login handler is removed as well, and Init does not add it back after Reset.
    /// </summary>
    private void UnregisterEvents()
    {
        DialogConsoleSelectStage.EventTournamentStarted -= EvCheckTournamentStarted;
        DialogConsoleStageSummary.EventStartAnimation -= ReportAchievements;
        CardsManager.EventCollectedCard -= EvCheckCollectedAllCards;
        CardsManager.EventNewCardFromCloud -= EvCheckCollectedAllCards;
        DialogConsoleSelectStage.EventIntroAwardMedalsCompleted -= CheckStageCompletedOnInsane;
        Stage.EventStageCompleted -= ChecAllStagesCompletedOnNightmare;
        Stage.EventGameOver -= ChecAllStagesCompletedOnNightmare;
        Enemy.onKilledEvent -= EvCheckAllDestructableObjectsDestroyed;
        Stage.EventStageCompleted -= EvStage5CheckAllEnemiesDestroyed;
        Stage.EventStageCompleted -= CheckCompletedAllStagesWithCurrentShip;
        IDGameCenterWrapper.EventLogInSuccess -= EvLogInToGCSuccess;
   
    }

    /// <summary>
    /// Fires once, then unsubscribes, so later tournaments report nothing more.
    /// </summary>
    private void EvCheckTournamentStarted(DialogConsoleSelectStage coDialog)
    {
        if (!m_tAchievementsStatus[1])
        {
            m_tAchievementsStatus[1] = true;
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_02");
            DialogConsoleSelectStage.EventTournamentStarted -= EvCheckTournamentStarted;
        }
    }

    /// <summary>
    /// The card argument is not used; only the collection total decides.
    /// </summary>
    private void EvCheckCollectedAllCards(CardsManager.CardData cCardData)
    {
        if (TSingleton<CardsManager>.singleton.AllCardsCollected)
        {
            m_tAchievementsStatus[6] = true;
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_07");
            CardsManager.EventCollectedCard -= EvCheckCollectedAllCards;
            CardsManager.EventNewCardFromCloud -= EvCheckCollectedAllCards;
        }
    }

    private void CheckStageCompletedOnInsane(DialogConsoleSelectStage coDialogSelectStage)
    {
        // Only Insane difficulty on normal stages 1 to 16 counts; the one-based selected stage is
        // turned into a zero-based index.
        if (GameSettings.SelectedDifficulty == EGameDifficulty.Insane && GameSettings.IsSelectedNormalStage && GameSettings.SelectedStage <= 16)
        {
            CheckStageCompletedOnInsane(GameSettings.SelectedStage - 1);
        }  
    }

    /// <summary>
    /// Maps a zero-based stage index to a flag: 15 to 17, 14 to 16, 13 to 3, and any other to 20
    /// plus the index, so index 4 gives flag 24 and "SFRA_25". It reports only a flag not yet set
    /// whose stage is perfect on Insane, and it never unsubscribes.
    /// </summary>
    private void CheckStageCompletedOnInsane(int stage_index)
    {
        int achievement_index = 0;
        if (stage_index == 15)
        {
            achievement_index = 17;
        }
        else if (stage_index == 14)
        {
            achievement_index = 16;
        }
        else if (stage_index == TOTAL_NUM_STAGES)
        {
            achievement_index = 3;
        }
        else
        {
            achievement_index = 20 + stage_index;
        }      

        if (!m_tAchievementsStatus[achievement_index] && TSingleton<MissionsManager>.singleton.IsStageDifficultyPerfect(stage_index, GameSettings.EStageType.NORMAL, EGameDifficulty.Insane))
        {
            m_tAchievementsStatus[achievement_index] = true;
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_" + (achievement_index + 1).ToString("D2"));
        }
    }    

    private void ChecAllStagesCompletedOnNightmare()
    {
        // The check runs in a coroutine so it can wait before reading stage results.
        StartCoroutine(DelayedChecAllStagesCompletedOnNightmare());
    }

    private IEnumerator DelayedChecAllStagesCompletedOnNightmare()
    {
         // Waits two frames before reading completion and perfect state.
         yield return null;
         yield return null;
        if (GameSettings.SelectedDifficulty == EGameDifficulty.Nightmare && GameSettings.IsSelectedNormalStage)
        {
            bool bCompletedAll = true;
            // Stage completion takes one-based stage numbers, while MissionsManager takes the
            // zero-based index i - 1; one stage that is incomplete or not perfect on Nightmare
            // stops the loop.
            for (int i = 1; i <= 16; i++)
            {                
                if (!GameSettings.GetIsStageCompleted(GameSettings.EStageType.NORMAL, i) || !TSingleton<MissionsManager>.singleton.IsStageDifficultyPerfect(i - 1, GameSettings.EStageType.NORMAL, EGameDifficulty.Nightmare))
                {
                    bCompletedAll = false;
                    break;
                }
            }
            if (bCompletedAll)
            {
                m_tAchievementsStatus[9] = true;
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_10");
                Stage.EventStageCompleted -= ChecAllStagesCompletedOnNightmare;
                Stage.EventGameOver -= ChecAllStagesCompletedOnNightmare;
            }
        }
    }

    /// <summary>
    /// Overload with an extra skin-parts argument; the check is the same as the one-parameter
    /// version, and the delegate type of each event picks the overload.
    /// </summary>
    private void EvCheckCollectedAllShipsParts(SkinsManager.SkinData data, Skin.SkinParts skin)
    {
        if (TSingleton<SkinsManager>.singleton.CollectedAllSkins)
        {
            SkinsManager.EventCollectedSkin -= EvCheckCollectedAllShipsParts;
            SkinsManager.EventNewSkinFromCloud -= EvCheckCollectedAllShipsParts;
            m_tAchievementsStatus[5] = true;
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_06");
            
        }
    }

    private void EvCheckCollectedAllShipsParts(SkinsManager.SkinData data)
    {
        if (TSingleton<SkinsManager>.singleton.CollectedAllSkins)
        {
            SkinsManager.EventCollectedSkin -= EvCheckCollectedAllShipsParts;
            SkinsManager.EventNewSkinFromCloud -= EvCheckCollectedAllShipsParts;
            m_tAchievementsStatus[5] = true;
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_06");
         }
    }

    private void CheckCompletedAllStagesWithCurrentShip()
    {
        // With no main-player skin the method returns at once, so the co-op player is not checked
        // either.
        if (TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer == null)
        {
            return;
        }
        // Only a player still alive at stage end gets the stage counted for their ship.
        if (Player.singleton != null && !Player.singleton.IsDestroyed)
        {
            CheckCompletedAllStagesWithCurrentShip(TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer._SkinNumber, TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer._SkinID);
        }
        if (TSingleton<SkinsManager>.singleton.SelectedSkinCoop == null)
        {
            return;
        }
        if (Player.secondPlayer != null && !Player.secondPlayer.IsDestroyed)
        {
            CheckCompletedAllStagesWithCurrentShip(TSingleton<SkinsManager>.singleton.SelectedSkinCoop._SkinNumber, TSingleton<SkinsManager>.singleton.SelectedSkinCoop._SkinID);
        }
    }

    private void CheckCompletedAllStagesWithCurrentShip(int nSkinNumber, string strSkinID)
    {
        int nCurrentIndex = 0;
        // Maps skin numbers 1 to 9 to achievement flags; any other number keeps index 0, the same
        // as skin 1.
        switch (nSkinNumber)
        {
            case 1: nCurrentIndex = 0;
                break;

            case 2: nCurrentIndex = 7;
                break;

            case 3: nCurrentIndex = 8;
                break;

            case 4: nCurrentIndex = 10;
                break;

            case 5: nCurrentIndex = 11;
                break;

            case 6: nCurrentIndex = 12;
                break;

            case 7: nCurrentIndex = 13;
                break;

            case 8: nCurrentIndex = 14;
                break;

            case 9: nCurrentIndex = 15;
                break;
        }

        if (GameSettings.IsSelectedNormalStage && !m_tAchievementsStatus[nCurrentIndex])
        {
            // Marks the current stage as done for this skin, e.g. "AchSkins_<id>_3" for stage 3,
            // then checks that stages 1 to 13 are all marked.
            string strPrefs = "AchSkins_" + strSkinID + "_" + GameSettings.SelectedStage;
            PlayerPrefsWrapper.SetInt(strPrefs, 1);
            bool bCompletedAll = true;

            for (int i = 1; i <= 13; i++)
            {
                if (PlayerPrefsWrapper.GetInt("AchSkins_" + strSkinID + "_" + i, 0) == 0)
                {
                    bCompletedAll = false;
                    break;
                }
                else
                {
                    bCompletedAll = true;
                }
            }
            if (bCompletedAll)
            {
                m_tAchievementsStatus[nCurrentIndex] = true;
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_" + (nCurrentIndex+1).ToString("D2"));
            }
        }
    }

    private void EvCheckAllDestructableObjectsDestroyed(Enemy coEnemy)
    {
       
    }

    private void EvStage5CheckAllEnemiesDestroyed()
    {        
        // Only normal stage 5 counts.
        if (!m_tAchievementsStatus[4] && GameSettings.SelectedStage == 5 && GameSettings.SelectedStageType == GameSettings.EStageType.NORMAL)
        {
            // The total must be above zero, so a stage that recorded no units cannot earn the
            // achievement.
            if(Stage.singleton._Stats_UnitsTotal > 0 && Stage.singleton._Stats_UnitsDestroyed == Stage.singleton._Stats_UnitsTotal)
            {
                m_tAchievementsStatus[4] = true;
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_05");
                Stage.EventStageCompleted -= EvStage5CheckAllEnemiesDestroyed;
            }            
        }        
    }

    /// <summary>
    /// Called when the stage summary animation starts.
    /// </summary>
    private void ReportAchievements()
    {
        for (int i = 0; i < m_tAchievementsStatus.Length; i++)
        {
            // Reports a flag only if it is set and its local "ACH_JU_<n>" key is still 1, then
            // deletes that key so each saved completion is sent just once.
            if (m_tAchievementsStatus[i] && PlayerPrefsWrapper.GetIntSecure("ACH_JU_" + (i + 1).ToString(), 0) == 1)
            {
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_" + (i + 1).ToString("D2"));
                PlayerPrefsWrapper.DeleteKeySecure("ACH_JU_" + (i + 1).ToString());
            }
        }
    }    

    /// <summary>
    /// Returns the share as a percentage capped at 100; 3 of 4 gives 75, and 5 of 4 gives 100.
    /// </summary>
    private float GetPercent(int nCurrentVal, int nMaxVal)
    {
        if (nCurrentVal < nMaxVal)
        {
            return 100.0f * ((float)nCurrentVal / (float)nMaxVal);
        }
        else
        {
            return 100.0f;
        }
    }

    public void ReportAllCompletedAchievements()
    {
        // Nothing happens unless the user is logged in to the service.
        if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
        {
            for(int i = 0; i < 16; i++)
            {
                CheckStageCompletedOnInsane(i);
            }

            int nCurrent = TSingleton<MissionsManager>.singleton.GetMissionsCompletedNum();
            Debug.Log("Medals: " + nCurrent);
            // Flag 9 is also set once 256 or more missions are completed.
            if (!m_tAchievementsStatus[9] && nCurrent >= 256)
            {
                m_tAchievementsStatus[9] = true;
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_10");
            }
            
            // Sends every set flag again, including ones the service may already hold.
            for (int i = 0; i < m_tAchievementsStatus.Length; i++)
            {
                if (m_tAchievementsStatus[i] == true)
                {
                    TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_" + (i + 1).ToString("D2"));
                }
            }
        }
    }
    
    /// <summary>
    /// Uses the same stage-to-flag mapping as CheckStageCompletedOnInsane but without a login check
    /// or a test of the current flag, so each perfect Insane stage is reported again.
    /// </summary>
    public void ForceCheckAllAchievements()
    {
        for (int i = 0; i < 16; i++)
        {
            Debug.Log(i);
            int achievement_index = 0;
            if (i == 15)
            {
                achievement_index = 17;
            }
            else if (i == 14)
            {
                achievement_index = 16;
            }
            else if (i == TOTAL_NUM_STAGES)
            {
                achievement_index = 3;
            }
            else
            {
                achievement_index = 20 + i;
            }

            if (TSingleton<MissionsManager>.singleton.IsStageDifficultyPerfect(i, GameSettings.EStageType.NORMAL, EGameDifficulty.Insane))
            {
                m_tAchievementsStatus[achievement_index] = true;
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement("SFRA_" + (achievement_index + 1).ToString("D2"));
            }
        }
    }
}
