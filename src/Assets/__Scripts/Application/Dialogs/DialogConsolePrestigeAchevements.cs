/*
 * Shows one prestige mission tile in the prestige achievements dialog, in one of three states: Max
 * once three stars are collected, Collect while a star is ready, otherwise Progress. On each
 * dialog show the tile resolves its mission from PrestigeManager if it has not yet done so and
 * sets the state icons, then refreshes the name, stars and progress ring. It listens to the
 * achievement buttons' static selection events, reacts only to the button with the same
 * achievement ID, toggles its selected animation and re-raises its own focus events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class BestiaryPrestigeAchievementController : MonoBehaviour
{
    /// <summary>
    /// Icon renderer plus tint. Init writes to the renderer's own material instance, so other
    /// renderers sharing the material are unaffected.
    /// </summary>
    [Serializable]
    public class ObjectiveStateIcon
    {
        public Renderer _StateIcon;
        public SOColor _IconColor;

        public void Init(Texture2D pIcon)
        {
            _StateIcon.material.mainTexture = pIcon;
            _StateIcon.material.SetColorKeepAlpha(_IconColor);
        }
    }

    [Header("State Progress")]
    public GameObject _StateProgressRoot;
    [Space(10)]
    public GameObject _StateProgressStar1;
    public GameObject _StateProgressStar2;
    public GameObject _StateProgressStar3;
    public GameObject _StateProgressStarEmpty1;
    public GameObject _StateProgressStarEmpty2;
    public GameObject _StateProgressStarEmpty3;
    public TextMesh _StateProgressName;
    public ObjectiveStateIcon _StateProgressIcon;

    [Header("State Collect")]
    public GameObject _StateCollectRoot;
    [Space(10)]
    public GameObject _StateCollectStar1On;
    public GameObject _StateCollectStar2On;
    public GameObject _StateCollectStar3On;
    [Space(10)]
    public GameObject _StateCollectStar1Off;
    public GameObject _StateCollectStar2Off;
    public GameObject _StateCollectStar3Off;
    public TextMesh _StateCollectName;
    public ObjectiveStateIcon _StateCollectIcon;

    [Header("State Max")]
    public GameObject _StateMaxRoot;
    public TextMesh _StateMaxName;
    public ObjectiveStateIcon _StateMaxIcon;

    [Header("Focus")]
    public Transform _FocusGameObject;

    [Header("Anim Selected")]
    public DialogAnimInOutNormalized _AnimSelected;

    [Header("Prestige Mission")]
    public PrestigeMission _PrestigeMission;

    [Header("Progress Mission")]
    public Renderer _ProgressRingStateProgress;

    public static event Action<BestiaryPrestigeAchievementController> EventGotFocus;
    public static event Action<BestiaryPrestigeAchievementController> EventLostFocus;

    /// <summary>
    /// Clamped to 0–3 by SetStarsCompleted. AllStarsCollected and the choice of state both read it.
    /// </summary>
    private int m_nNumStarsCollected;
    private PrestigeMission m_pSelectedMission;

    public bool AllStarsCollected
    {
        get { return m_nNumStarsCollected >= 3; }
    }

    public bool IsStarReadyToCollect
    {
        // False until the mission is resolved on the first dialog show.
        get { return m_pSelectedMission != null && m_pSelectedMission.IsStarReadyToCollect; }
    }

    public void Awake()
    {
        DialogConsolePrestigeAchievements.EventShowed += EvDialogPrestigeAchievementsShowed;
        ButtonConsolePrestigeAchievement.EventButtonSelected += EvButtonPrestigeAchievementSelected;
        ButtonConsolePrestigeAchievement.EventButtonUnselected += EvButtonPrestigeAchievementUnselected;        
    }

    public void OnDestroy()
    {
        DialogConsolePrestigeAchievements.EventShowed -= EvDialogPrestigeAchievementsShowed;
        ButtonConsolePrestigeAchievement.EventButtonSelected -= EvButtonPrestigeAchievementSelected;
        ButtonConsolePrestigeAchievement.EventButtonUnselected -= EvButtonPrestigeAchievementUnselected;        
    }

    private void EvDialogPrestigeAchievementsShowed(DialogConsolePrestigeAchievements pDialog)
    {
        // The mission is looked up only once. Later shows reuse it and only refresh the name and
        // state.
        if (m_pSelectedMission == null)
        {
            m_pSelectedMission = TSingleton<PrestigeManager>.singleton.GetMission(_PrestigeMission._MissionID);

            _StateCollectIcon.Init(m_pSelectedMission._MissionIcon);
            _StateProgressIcon.Init(m_pSelectedMission._MissionIcon);
            _StateMaxIcon.Init(m_pSelectedMission._MissionIcon);
        }
        
        InitName();
        Init();
    }
    private void EvButtonPrestigeAchievementUnselected(ButtonConsolePrestigeAchievement pButton)
    {
        // The button events are static and reach every tile, so only the button whose achievement
        // ID matches this tile's mission is handled. These handlers rely on m_pSelectedMission
        // having been set by a dialog show.
        if (pButton.AchievementID == m_pSelectedMission.AchievementID)
        {
            if (_AnimSelected != null)
            {
                _AnimSelected.Visible = false;
            }

            if (EventLostFocus != null)
            {
                EventLostFocus(this);
            }
        }
    }
    private void EvButtonPrestigeAchievementSelected(ButtonConsolePrestigeAchievement pButton)
    {
        if (pButton.AchievementID == m_pSelectedMission.AchievementID)
        {
            if (_AnimSelected != null)
            {
                _AnimSelected.Visible = true;
            }

            if (EventGotFocus != null)
            {
                EventGotFocus(this);
            }
        }
    }

    private void Init()
    {   
        // Stars are set first because AllStarsCollected, used just below, reads the count that
        // SetStarsCompleted stores.
        SetStarsCompleted(m_pSelectedMission.NumCollectedMissionStars);

        // Exactly one state root is active: Max if all stars are collected, otherwise Collect or
        // Progress depending on whether a star is ready.
        _StateMaxRoot.SetActive(AllStarsCollected);
        _StateProgressRoot.SetActive(!AllStarsCollected && !IsStarReadyToCollect);
        _StateCollectRoot.SetActive(!AllStarsCollected && IsStarReadyToCollect);

        if (_ProgressRingStateProgress != null)
        {
            // Shifts the ring texture horizontally by the completion: 0.25 gives an offset of
            // -0.25, and 0.5 gives 0.
            _ProgressRingStateProgress.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + m_pSelectedMission.PercentCompletion, 0));
        }
    }
    private void InitName()
    {        
        if (_StateCollectName != null)
        {
            _StateCollectName.text = m_pSelectedMission.AchievementName;
        }
        if (_StateProgressName != null)
        {
            _StateProgressName.text = m_pSelectedMission.AchievementName;
        }
        if (_StateMaxName != null)
        {
            _StateMaxName.text = m_pSelectedMission.AchievementName;
        }
    }
    private void SetStarsCompleted(int nNumStars)
    {
        // Clamped so that a count above 3, such as 5, is stored as 3 and counts as all collected.
        nNumStars = Mathf.Clamp(nNumStars, 0, 3);
        m_nNumStarsCollected = nNumStars;

        // With all stars collected only the Max root shows, so no star objects are updated.
        if (!AllStarsCollected)
        {
            int numCurrentStars = m_nNumStarsCollected;
            if (!IsStarReadyToCollect)
            {
                _StateProgressStar1.SetActive(numCurrentStars >= 1);
                _StateProgressStar2.SetActive(numCurrentStars >= 2);
                _StateProgressStar3.SetActive(numCurrentStars >= 3);

                _StateProgressStarEmpty1.SetActive(numCurrentStars < 1);
                _StateProgressStarEmpty2.SetActive(numCurrentStars < 2);
                _StateProgressStarEmpty3.SetActive(numCurrentStars < 3);
            }
            else
            {
                // The Collect state adds the stars ready to collect: one collected and one ready
                // turns on two stars and leaves the third off.
                numCurrentStars += m_pSelectedMission.NumStarsReadyToCollect;
                _StateCollectStar1On.SetActive(numCurrentStars >= 1);
                _StateCollectStar2On.SetActive(numCurrentStars >= 2);
                _StateCollectStar3On.SetActive(numCurrentStars >= 3);

                _StateCollectStar1Off.SetActive(numCurrentStars < 1);
                _StateCollectStar2Off.SetActive(numCurrentStars < 2);
                _StateCollectStar3Off.SetActive(numCurrentStars < 3);
            }
        }
    }
}
