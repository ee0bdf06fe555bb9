/*
 * Awards a time bonus for beating the boss on Nightmare. A timer starts after a delay, and the
 * bonus falls linearly from _ExtraScore to zero over _ScoreTime. The boss-destroyed event freezes
 * the timer and stores the current bonus in the stage and in player prefs.
 */
using UnityEngine;

public class ExtraBossPoints : MonoBehaviour
{
    public float _StartDelay = 2.0f;
    public float _ScoreTime = 5.0f;
    public int _ExtraScore = 100000;

    private bool m_BossDestroyed;
    private float m_Timer = -1.0f;

    void Start()
	{
		// Starting at minus the delay makes the score clock reach zero only after _StartDelay
		// seconds.
		m_Timer = -_StartDelay;
        Stage.singleton.SetActiveExtraBossPoints(this);
        Stage.EventBossDestroyed += evBossDestroyed;
    }

    void OnDestroy()
    {
        Stage.EventBossDestroyed -= evBossDestroyed;
    }

    void Update()
    {
        if (m_BossDestroyed)
        {
            return;
        }
        m_Timer += Time.deltaTime;
    }

    public int GetCurrentScortExtraScore()
    {
        // InverseLerp clamps, so the full bonus holds during the start delay. With the defaults,
        // 3.5 s after Start the timer is 1.5, giving 0.3 and 70000 points.
        int result = Mathf.FloorToInt(Mathf.Lerp(_ExtraScore, 0.0f, Mathf.InverseLerp(0.0f, _ScoreTime, m_Timer)));
        return result;
    }

    public int GetTimer()
    {
        // Casting truncates toward zero, so a timer of −1.5 reports −1.
        return (int)m_Timer;
    }

    public void evBossDestroyed()
    {
        m_BossDestroyed = true;
        // On any other difficulty the stage bonus is zero and nothing is saved.
        if (GameSettings.SelectedDifficulty == EGameDifficulty.Nightmare)
        {
            Stage.singleton.ExtraBossPoints = GetCurrentScortExtraScore();
            PlayerPrefsWrapper.SetInt("Stage_BossEP_" + GameSettings.SelectedStage, Stage.singleton.ExtraBossPoints);
        }
        else
        {
            Stage.singleton.ExtraBossPoints = 0;
        }
    }
}
