/*
 * Menu button for one prestige mission. It fetches the mission from PrestigeManager on its first
 * Init, is enabled only while a star is ready to collect, and shows current progress against the
 * maximum. Selection changes recolour the name, border and focus by state, show the info and
 * completed movers, and raise static selected and unselected events that the achievement tiles
 * match by ID. Pressing a gamepad button while a star is ready collects the stars, plays the
 * collect sound and raises EventCollectedStar.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using MineTra;

public class ButtonConsolePrestigeAchievement : ButtonConsoleSelectOption
{
    [Header("Select Technitian Settings")]
    public PrestigeMission _PrestigeMission;
    public TextMesh _ProgressVal;
    public AlignTextWithIcon _AlignProgressIcon;
    public DialogMoveFromTo _PrestigeInfoMover;
    public DialogMoveFromTo _PrestigeCompletedMover;
    public SOColor _ColorHasProgress;
    public AudioSource _SfxCollect;
    public Renderer _Icon;

    [Header("Colors Max")]
    public SOColor _ColorMaxSelected;
    public SOColor _ColorMaxNotSelected;
    public SOColor _ColorNameMaxSelected;
    public SOColor _ColorNameMaxNotSelected;

    /// <summary>
    /// Resolved mission, null until the first Init, so the forwarding properties below need Init to
    /// have run.
    /// </summary>
    private PrestigeMission m_pData;

    public int AchievementID
    {
        get { return m_pData._MissionID; }
    }

    public string AchievementName
    {
        get { return m_pData.AchievementName; }
    }

    public string Description
    {
        get {return TSingleton<LocalizationManager>.singleton.GetText(m_pData._DescriptionID); }
    }

    public bool IsAllStarsCollected
    {
        get { return m_pData.IsAllStarsCollected; }
    }

    public bool IsStarReadyToCollect
    {
        get { return m_pData.IsStarReadyToCollect; }
    }

    public int NumPrestigeReadyToCollect
    {
        get { return m_pData.NumPrestigeReadyToCollect; }
    }

    public int PrestigeToCollect
    {
        get { return m_pData.PrestigeToCollect; }
    }

    public float PercentCompletion
    {
        get { return m_pData.PercentCompletion; }
    }

    public float CurrentMaxValCompletion
    {
        get { return m_pData.CurrentMaxValCompletion; }
    }

    public float CurrentValCompletion
    {
        get { return m_pData.CurrentValCompletion; }
    }

    public static event Action<ButtonConsolePrestigeAchievement> EventButtonUnselected;
    public static event Action<ButtonConsolePrestigeAchievement> EventButtonSelected;
    /// <summary>
    /// Raised after a gamepad press has collected this mission's ready stars.
    /// </summary>
    public static event Action<ButtonConsolePrestigeAchievement> EventCollectedStar;

    protected override void Awake()
    {
        base.Awake();
    }

    void OnDestroy()
    {
    }

    public override void Init()
    {
        if (m_pData == null)
        {
            // Looked up once by the configured mission ID; the progress icon texture is set only
            // on this first lookup.
            m_pData = TSingleton<PrestigeManager>.singleton.GetMission(_PrestigeMission._MissionID);

            _AlignProgressIcon._Icon.material.mainTexture = m_pData._MissionIcon;
        }

        // Enabled is recomputed on every Init, so once the ready stars have been collected, a
        // later Init locks the button again.
        Enabled = m_pData.IsStarReadyToCollect;

        base.Init();
        _Name.text = m_pData.AchievementName;

        if (!IsAllStarsCollected)
        {
            // Progress
            if(CurrentValCompletion > 0)
            {
                // Current progress is coloured only when above zero: 3 of 10 shows a coloured 3
                // followed by /10, while zero shows a plain 0/10.
                _ProgressVal.text = UtilText.SetColor(_ColorHasProgress, CurrentValCompletion.ToString()) + "/" + CurrentMaxValCompletion.ToString();
            }
            else
            {
                _ProgressVal.text = CurrentValCompletion.ToString() + "/" + CurrentMaxValCompletion.ToString();
            }
            
            _AlignProgressIcon.Align();            
        }
        else
        {
            // A completed mission shows the maximum on both sides, for example 10/10, with the
            // text and icon in the max not-selected colour.
            _ProgressVal.text = CurrentMaxValCompletion.ToString() + "/" + CurrentMaxValCompletion.ToString();
            _ProgressVal.SetColorKeepAlpha(_ColorMaxNotSelected);

            _Icon.material.SetColorKeepAlpha(_ColorMaxNotSelected);

            _AlignProgressIcon.Align();
        }

        // The completed mover is active only while a star is ready to collect.
        _PrestigeCompletedMover.gameObject.SetActive(IsStarReadyToCollect);
    }

    protected override void SetSelected(bool bSelected)
    {
        // Unselected is raised only on a change from selected to unselected, checked before
        // m_bSelected is overwritten. Selected, below, is raised on every call with true.
        if (!bSelected && IsSelected && EventButtonUnselected != null)
        {
            EventButtonUnselected(this);
        }

        m_bSelected = bSelected;

        // Colours follow three cases. When all stars are collected the max colours and max focus
        // state are used; otherwise Enabled, which Init sets from whether a star is ready, picks
        // between normal and locked colours.
        if (m_bSelected)
        {
            if(!IsAllStarsCollected)
            {
                _Name.color = Enabled ? _ColorNameSelected._Color : _ColorNameLockedSelected._Color;
                _BorderGUI.GetComponent<Renderer>().material.SetColor(Enabled ? _ColorSelected : _ColorLockedSelected);
                if (Enabled)
                {
                    _Focus.SetStateEnabled();
                }
                else
                {
                    _Focus.SetStateDisabled();
                }
            }
            else
            {
                _Name.color = _ColorNameMaxSelected._Color;
                _BorderGUI.GetComponent<Renderer>().material.SetColor(_ColorMaxSelected);
                _Focus.SetStateMax();
            }
        }
        else
        {
            if (!IsAllStarsCollected)
            {
                _Name.color = Enabled ? _ColorNameNotSelected._Color : _ColorNameLockedNotSelected._Color;
                _BorderGUI.GetComponent<Renderer>().material.SetColor(Enabled ? _ColorNotSelected._Color : _ColorLockedNotSelected._Color);
                if (Enabled)
                {
                    _Focus.SetStateEnabled();
                }
                else
                {
                    _Focus.SetStateDisabled();
                }
            }
            else
            {
                _Name.color = _ColorNameMaxNotSelected._Color;
                _BorderGUI.GetComponent<Renderer>().material.SetColor(_ColorMaxNotSelected);
                _Focus.SetStateMax();
            }
        }

        _Focus.IsSelected = m_bSelected;

        _PrestigeInfoMover.Visible = bSelected;
        // The completed mover follows selection only while a star is ready; otherwise it keeps its
        // current visibility.
        if (IsStarReadyToCollect)
        {
            _PrestigeCompletedMover.Visible = bSelected;
        }

        if (bSelected && EventButtonSelected != null)
        {
            EventButtonSelected(this);
        }
    }   

    public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        // Base handling runs first, and collection follows only if a star is ready. Pressing with
        // nothing to collect plays no sound and raises no event.
        base.EvGamePadBtnDown(performAction, playerId);

        if (m_pData.IsStarReadyToCollect)
        {
            m_pData.CollectStars();
                                   
            if (_SfxCollect != null)
            {
                _SfxCollect.Play();
            }

            if (EventCollectedStar != null)
            {
                EventCollectedStar(this);
            }
        }
    }
}
