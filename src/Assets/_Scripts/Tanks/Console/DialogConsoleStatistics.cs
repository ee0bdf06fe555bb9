/*
 * Fills a statistics screen from the GameStatistics singleton once in Start, refreshes a clock
 * label every frame, and shows or hides a fader as the statistics console button is selected or
 * unselected. Most counters are written as plain integers, while efficiency and the two distances
 * are derived first and then formatted. The button events are static, so they are subscribed in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using System;

public class DialogConsoleStatistics : MonoBehaviour
{
    //Fader
    [Header("Fader")]
    public DialogFadeInOut _Fader;

    //Statistiks
    [Header("Statistics")]
    public TextMesh _CurrentDate;
    public TextMesh _UnitsDestroyed;
    public TextMesh _ChainRecord;
    public TextMesh _BulletsFired;
    public TextMesh _Efficiency;
    public TextMesh _PlanesLost;
    public TextMesh _TotalDistance;
    public TextMesh _TournamentMaxDistance;
    public TextMesh _StarsCollected;
    public TextMesh _SurvivorsRescued;
    public TextMesh _SurvivorsleftBehind;
    public TextMesh _VipsRescued;
    public TextMesh _FriendsRescued;

    /// <summary>
    /// The button events are static and outlive this object; the matching removal in OnDestroy
    /// stops a destroyed dialog from still being called.
    /// </summary>
    public void Awake()
    {
        ButtonConsoleStatistics.EventButtonSelected += EvButtonSelected;
        ButtonConsoleStatistics.EventButtonUnselected += EvButtonUnselected;
    }

    public void OnDestroy()
    {
        ButtonConsoleStatistics.EventButtonSelected -= EvButtonSelected;
        ButtonConsoleStatistics.EventButtonUnselected -= EvButtonUnselected;
    }

    /// <summary>
    /// Runs once, so every label except the date is filled here and is not refreshed while the
    /// dialog stays alive.
    /// </summary>
    protected void Start()
    {
        // The leading space keeps the unit name apart from the number it is appended to.
        string strUnits = " " + GameSettings.SystemUnitsName;
        float fMul = GameSettings.SystemUnitsMultiplier;

        Int32 nFailures = 0;
        for (int i = 1; i <= 9; ++i)
        {
            nFailures += PlayerPrefsWrapper.GetIntSecure("Stats_Stage_" + i + "_Default_Failed"  , 0);
            nFailures += PlayerPrefsWrapper.GetIntSecure("Stats_Stage_" + i + "_Hard_Failed"     , 0);
            nFailures += PlayerPrefsWrapper.GetIntSecure("Stats_Stage_" + i + "_Insane_Failed"   , 0);
            nFailures += PlayerPrefsWrapper.GetIntSecure("Stats_Stage_" + i + "_Nightmare_Failed", 0);
        }

        // Efficiency is destroyed units over total units, clamped to 0..1 and scaled to a
        // percentage: 30 of 40 gives 0.75, then 75, shown as "75.00%". With no units recorded it
        // stays 0 and no division happens.
        Single fEfficiency = 0f;
        if (TSingleton<GameStatistics>.singleton.UnitsTotal > 0)
        {
            fEfficiency = Mathf.Clamp01((Single)TSingleton<GameStatistics>.singleton.UnitsDestroyed / (Single)TSingleton<GameStatistics>.singleton.UnitsTotal) * 100f;
        }

        // Calculating Total Distance
        Single fTotalDistance = (TSingleton<GameStatistics>.singleton.CoopTotalDistance +
                                 TSingleton<GameStatistics>.singleton.NormalTotalDistance + 
                                 TSingleton<GameStatistics>.singleton.TournamentTotalDistance) * fMul;
        // Values above 10 are floored to a whole number and smaller ones keep two decimals, so
        // 12.7 shows "12" and 3.456 shows "3.46". The sum is multiplied by the unit multiplier
        // before this test, so the cut-off applies in the displayed unit.
        String strTotalDistance = fTotalDistance > 10f ? Mathf.FloorToInt(fTotalDistance).ToString() : fTotalDistance.ToString("F2");

        // Calculating Max Tournament Distance
        Single fMaxTournamentDistance = (Single)TSingleton<GameStatistics>.singleton.TournamentLongestDistance * fMul;
        String strMaxTournamentDistance = fMaxTournamentDistance > 10f ? Mathf.FloorToInt(fMaxTournamentDistance).ToString() : fMaxTournamentDistance.ToString("F2");

        _ChainRecord.text            = TSingleton<GameStatistics>.singleton.ChainMaxUnitsDestroyed.ToString();
        _BulletsFired.text           = TSingleton<GameStatistics>.singleton.BulletsFired.ToString();
        _Efficiency.text             = fEfficiency.ToString("F2") + "%";
        _TotalDistance.text          = strTotalDistance + strUnits;
        _TournamentMaxDistance.text  = strMaxTournamentDistance + strUnits;

        InitStats();
    }

    /// <summary>
    /// Copies the remaining counters as integer text, with no derivation or formatting.
    /// </summary>
    private void InitStats()
    {
        _StarsCollected.text        = TSingleton<GameStatistics>.singleton.StarsTotalCollected.ToString();
        _FriendsRescued.text        = TSingleton<GameStatistics>.singleton.FriendsSaved.ToString();
        _VipsRescued.text           = TSingleton<GameStatistics>.singleton.VipSaved.ToString();
        _SurvivorsRescued.text      = TSingleton<GameStatistics>.singleton.SurvivorsSaved.ToString();
        _SurvivorsleftBehind.text   = TSingleton<GameStatistics>.singleton.SurvivorsLost.ToString();
        _PlanesLost.text            = TSingleton<GameStatistics>.singleton.PlanesLost.ToString();
        _UnitsDestroyed.text        = TSingleton<GameStatistics>.singleton.UnitsDestroyed.ToString();
    }

    /// <summary>
    /// Formats local time as day.month.year hour:minute, padding day, month, hour and minute to two
    /// digits; day 5, month 3 at 9:07 gives "05.03." then the year and " 09:07".
    /// </summary>
    private void InitDate()
    {
        DateTime sys = DateTime.Now;
        _CurrentDate.text = sys.Day.ToString("D2") + "." + sys.Month.ToString("D2") + "." + sys.Year + " " + sys.Hour.ToString("D2") + ":" + sys.Minute.ToString("D2");
    }

    /// <summary>
    /// Start never sets the date, so the clock label is first written on the first Update and then
    /// rewritten every frame.
    /// </summary>
    private void Update()
    {
        InitDate();
    }

    /// <summary>
    /// Shows the fader while the statistics button is highlighted; the button argument is not used.
    /// </summary>
    void EvButtonSelected(ButtonConsoleSelectOption pButton)
    {
        _Fader.Visible = true;
    }

    void EvButtonUnselected(ButtonConsoleSelectOption pButton)
    {
        _Fader.Visible = false;
    }
}
