/*
 * Animates the Pornopoints progress bar and level name. Stage.EventPornoPointsChanged sets a
 * target fraction and level, and Update eases the bar's x scale toward that target. A change that
 * reports a higher level aims the bar at full and stores the new level's values. Update then
 * switches the level name and target fraction to those stored values. The component starts
 * disabled and is enabled by the first points event.
 */
using UnityEngine;

public class GamePanelPoints : MonoBehaviour
{
	#region MEMBER VARIABLES

	[Header("Pornopoints")]
	public GameObject _PornoPointsRoot;
	public Transform _PornoPointsProgressBar;
	public DialogFadeInOut _PornoBarFader;
	public float _PornoPointsProgressBarSpeed = 10.0f;	
	public TextMesh _PornoLevel;
	/// <summary>
	/// Fraction currently drawn, in the range 0 to 1, as opposed to the target fraction in
	/// m_fPPDestPercent.
	/// </summary>
	private float m_fPPCurentPercent = 0.0f;
	private float m_fPPDestPercent = 0.0f;
	private Vector3 m_fPPDestValues = Vector3.zero; // x = minval, y = currval, z = maxval
	/// <summary>
	/// Level whose name is shown; m_nDestLevel is the higher level waiting to be shown.
	/// </summary>
	private int m_nSelectedLevel;
	private int m_nDestLevel;
	
	public float _PointsSpeed = 10.0f;
	#endregion



	#region MONOBEHAVIOUR
	private void Awake()
	{
		Player.EventEndAnimFlyIntoStage += EvEndAnimFlyIntoStage;
		OutroSequence.EventOutroStarted += EvOutroStarted;
		Stage.EventPornoPointsChanged += EvPornoPointsChanged;
		Boss.EventBossEnteredStage += Boss_EventBossEnteredStage;
		Boss.EventStartFadeFirerate += Boss_EventStartFadeFirerate;
	}
	
	private void OnDestroy()
	{
		Player.EventEndAnimFlyIntoStage -= EvEndAnimFlyIntoStage;
		OutroSequence.EventOutroStarted -= EvOutroStarted;
		Stage.EventPornoPointsChanged -= EvPornoPointsChanged;
		Stage.EventExtraPointsUpdates -= evExtraPointsUpdates;
		Boss.EventBossEnteredStage -= Boss_EventBossEnteredStage;
		Boss.EventStartFadeFirerate -= Boss_EventStartFadeFirerate;
	}
	
	void Boss_EventBossEnteredStage (Boss pBoss)
	{
		if (pBoss.IsMainBoss)
		{
			_PornoBarFader.Visible = false;
		}
	}
	
	void Boss_EventStartFadeFirerate (Boss pBoss)
	{
		_PornoBarFader.Visible = false;
	}




	private void Start()
	{
		// Reset pornopoints progress bar
		SetPornoPointsBar(0.0f);

		_PornoBarFader.SetVisible(false);
		// Update stays off until the first points change enables it.
		enabled = false;
	}

	private void Update()
	{
		// The lerp closes a fixed share of the gap each frame. With speed 10 and a 0.016 s frame,
		// about 16% of the remaining distance is covered.
		if(m_fPPCurentPercent != m_fPPDestPercent)
		{
			// move the progress bar towards its destination percentage
			m_fPPCurentPercent = Mathf.Lerp(m_fPPCurentPercent, m_fPPDestPercent, _PornoPointsProgressBarSpeed * Time.deltaTime);

			
			// When the remaining difference falls too low, snap to the destination
			if (Mathf.Abs(m_fPPCurentPercent - m_fPPDestPercent) < 0.01f)
				m_fPPCurentPercent = m_fPPDestPercent;
			
			SetPornoPointsBar(m_fPPCurentPercent);
		}
		
		// This runs in the same Update after the lerp step. The switch to the pending level
		// therefore happens on the first frame after the event that set the target to 1.
		if (m_fPPDestPercent == 1.0f && m_nDestLevel > m_nSelectedLevel)
		{
			m_nSelectedLevel = m_nDestLevel;
			// Uses the same fraction as the points event. For example, min 100, current 150 and
			// max 201 give 50 / 100 = 0.5.
			m_fPPDestPercent = (m_fPPDestValues.y - m_fPPDestValues.x) / (m_fPPDestValues.z - m_fPPDestValues.x - 1.0f);
			_PornoLevel.text = Stage.singleton.getPornoName(m_nSelectedLevel);
		}
			
	}
	#endregion
	#region EVENTS
	private void EvOutroStarted()
	{
		_PornoBarFader.SetVisible(false);
	}


	private void EvEndAnimFlyIntoStage(Player pPlayer)
	{
		SetPornoPointsBar(0.0f);
		_PornoLevel.text = Stage.singleton.getPornoName(0);

		_PornoBarFader.Visible = true;
	}

	private void EvPornoPointsChanged(int nMinVal, int nCurrVal, int nMaxVal, int level)
	{
		if( level == m_nSelectedLevel)
		{
			if(nCurrVal != nMaxVal)
			{
				// For example, min 0, current 50 and max 101 give 50 / 100 = 0.5. A current value
				// equal to max is set to 1 directly, because the formula would give 101 / 100.
				m_fPPDestPercent = (float)(nCurrVal - nMinVal) / (float)(nMaxVal - nMinVal - 1);
			} else
			{
				m_fPPDestPercent = 1.0f;
			}
		} else if( level > m_nSelectedLevel)
		{
			m_fPPDestPercent = 1.0f;
			m_fPPDestValues.x = nMinVal;
			m_fPPDestValues.y = nCurrVal;
			m_fPPDestValues.z = nMaxVal;
			m_nDestLevel = level;
		}
		else
		{
			// selected level is higher so just instant set values
			m_nSelectedLevel = level;
			m_nDestLevel = m_nSelectedLevel;
			m_fPPDestPercent = (float)(nCurrVal - nMinVal) / (float)(nMaxVal - nMinVal - 1);
			
			_PornoLevel.text = Stage.singleton.getPornoName(m_nSelectedLevel);			
		}

		// Wakes Update so it can animate toward the new target.
		enabled = true;
	}
	
	/// <summary>
	/// Restarts the bar from empty and aims it at the stored values of the pending level.
	/// </summary>
	private void EvAnimPornoPointsCompletedEnded()
	{
		m_fPPCurentPercent = 0.0f;
		m_fPPDestPercent = (m_fPPDestValues.y - m_fPPDestValues.x) / (m_fPPDestValues.z - m_fPPDestValues.x - 1.0f);
		SetPornoPointsBar(m_fPPCurentPercent);
	}
	#endregion
	#region OTHERS (STARTING POINT, INTRO ....)
	private void SetPornoPointsBar(float fPercent)
	{
		// Only the x axis is scaled: 0 is an empty bar and 1 is a full bar.
		_PornoPointsProgressBar.localScale = new Vector3(fPercent, 1.0f, 1.0f);
	}

	/// <summary>
	/// Hides the whole points root and unsubscribes itself, so this handler runs at most once.
	/// </summary>
	private void evExtraPointsUpdates(int points)
	{
		_PornoPointsRoot.SetActive(false);

		Stage.EventExtraPointsUpdates -= evExtraPointsUpdates;
	}
	#endregion
}
