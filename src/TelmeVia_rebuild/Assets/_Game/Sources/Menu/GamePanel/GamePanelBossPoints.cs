/*
 * Shows a running boss bonus counter, subscribed only on Nightmare difficulty. The display is
 * hidden at Start and appears on the first update. Text is refreshed on every fourth update, and
 * when a refreshed value is 0 the component unsubscribes and hides. Game over also hides it and
 * unsubscribes.
 */
using UnityEngine;

public class GamePanelBossPoints : MonoBehaviour
{
    [Header("Extra Boss Points")]
    public GameObject _ExtraBossPointsRoot;
    public TextMesh _ExtraBossPoints;

    private void Awake()
    {
        Stage.EventGameOver += EvGameOver;

        if( GameSettings.SelectedDifficulty == EGameDifficulty.Nightmare )
            Stage.EventExtraPointsUpdates += evExtraPointsUpdates;
    }

    private void OnDestroy()
    {
        Stage.EventGameOver -= EvGameOver;
        Stage.EventExtraPointsUpdates -= evExtraPointsUpdates;
    }

    void Start()
    {
        _ExtraBossPointsRoot.gameObject.SetActive( false );
    }

    private void EvGameOver()
    {
        _ExtraBossPointsRoot.gameObject.SetActive( false );
        Stage.EventExtraPointsUpdates -= evExtraPointsUpdates;
    }

    /// <summary>
    /// Starts at 0, so the first update drops it to -1 and refreshes at once. It is then reset to
    /// 4, so updates go 3, 2 and 1 without a refresh, and the fourth refreshes.
    /// </summary>
    private int m_ExtraBossPointsSkipFrame;
    private void evExtraPointsUpdates( int points )
    {
        if( !_ExtraBossPointsRoot.gameObject.activeSelf )
            _ExtraBossPointsRoot.gameObject.SetActive( true );

        m_ExtraBossPointsSkipFrame--;
        if( m_ExtraBossPointsSkipFrame <= 0 )
        {
            m_ExtraBossPointsSkipFrame = 4;
            _ExtraBossPoints.text = "BOSS BONUS: " + points;

            // A 0 arriving on a skipped update neither hides the counter nor unsubscribes.
            if( points == 0 )
            {
                Stage.EventExtraPointsUpdates -= evExtraPointsUpdates;
                _ExtraBossPointsRoot.gameObject.SetActive( false );
            }
        }
    }


}
