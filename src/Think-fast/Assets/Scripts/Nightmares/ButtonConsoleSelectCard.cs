/*
 * Card button in the bestiary list. It loads its card's data in Init and exposes it through
 * read-only properties. The button is enabled only for collected cards. A press either flips the
 * card through EventCardFlipped or reports a disabled press, each with its own sound. For a timed
 * card with a running timer, the component stays enabled so Update rewrites the remaining-time
 * text every frame, and the time-left panel shows only while the button is selected.
 */
using System;
using UnityEngine;

public class ButtonConsoleSelectCard : ButtonConsoleSelectOption
{
    [Header("Select Card Settings")]
    public string _CardID;

    // Time left
    public DialogMoveFromTo _TimeLeftMover;
    public TextMesh _TextTimeLeft;
    public DialogFadeInOut _TextTimeLeftFader;

    /// <summary>
    /// Set in Init. Every property reads it, so none of them may be used before Init runs.
    /// </summary>
    CardsManager.CardData m_pData;

    public static event System.Action<ButtonConsoleSelectCard> EventButtonSelected;
    public static event System.Action<ButtonConsoleSelectCard> EventButtonUnselected;
    public static event System.Action<ButtonConsoleSelectCard> EventCardFlipped;
    public static event System.Action<ButtonConsoleSelectCard> EventPressedDisabled;

    public bool IsCollected
    {
        get
        {
            return m_pData.IsCollected;
        }
    }

    public bool IsTimedCard
    {
        get
        {
            return m_pData.IsTimedActive;
        }
    }

    public bool IsTimerActive
    {
        get
        {
            return IsTimedCard && m_pData.IsActive;
        }
    }

    public string CardName
    {
        get
        {
            return m_pData.Description;
        }
    }

    public string Story
    {
        get
        {
            return m_pData.Story;
        }
    }

    public string TextTimeLeft
    {
        get
        {
            return m_pData.TextTimeLeft;
        }
    }

    public float TimeLeft01
    {
        get
        {
            return m_pData.TimeLeft01;
        }
    }

    public override void Init()
    {
        m_pData = TSingleton<CardsManager>.singleton.GetCollectedCard(_CardID);

        // Enabled is the button state, which the dialog uses to hide uncollected cards. It is
        // separate from the component's enabled flag below, which gates Update.
        Enabled = m_pData.IsCollected;

        // Only a timed card whose timer is running keeps Update on. Every other card switches it
        // off, and a timed card with a stopped timer also hides its time text.
        if (IsTimedCard)
        {
            if(IsTimerActive)
            {
                _TextTimeLeft.text = m_pData.TextTimeLeft;
                enabled = m_pData.IsActive;
            }
            else
            {
                _TextTimeLeftFader.SetVisible(false);
                enabled = false;
            }
        }
        else
        {
            enabled = false;
        }

        base.Init();
    }

    protected override void SetSelected(bool bSelected)
    {
        if (!bSelected && IsSelected)
        {
            if (EventButtonUnselected != null)
            {
                EventButtonUnselected(this);
            }
        }

        base.SetSelected(bSelected);

        // The time-left panel follows the selection only while the timer runs.
        if(IsTimedCard && IsTimerActive)
        {
            _TimeLeftMover.Visible = bSelected;
        }

        if (bSelected)
        {
            if (EventButtonSelected != null)
            {
                EventButtonSelected(this);
            }
        }
    }

    public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        // The base handler is not called here. Collected cards broadcast a flip; others broadcast
        // a disabled press.
        if (IsCollected)
        {
            if (EventCardFlipped != null)
            {
                EventCardFlipped(this);
            }

            TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
        }
        else
        {
            if(EventPressedDisabled != null)
            {
                EventPressedDisabled(this);
            }

            TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDownDisabled();
        }

    }

    void Update()
    {
        _TextTimeLeft.text = m_pData.TextTimeLeft;

        // When the timer stops, the component disables itself, so this is the last update, and the
        // time text fades out.
        if (!m_pData.IsActive)
        {
            enabled = false;
            _TextTimeLeftFader.Visible = false;
        }
    }

}
