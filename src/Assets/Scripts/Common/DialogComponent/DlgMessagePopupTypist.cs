/*
 * Types the message into the text meshes one step at a time once the braces animation ends, then
 * starts _Blinking; when blinking stops, EvEndBlinking raises EventEndShowingMsg. SetText stores
 * the messages and the interval per step, Show resets the typing state and rearms the blinking
 * handler, and Update, enabled only while typing, moves through each message and then on to the
 * next mesh. Rich-text tags between '<' and '>' are written whole instead of letter by letter.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class DlgMessagePopupTypist : DlgMessagePopup 
{
	public BlinkGameObjects _Blinking;
	
    public float  _TimeShowingText = 0.5f;
    
    /// <summary>
    /// m_nCurrentIndex is the last character shown; the two formatted indices hold the '&lt;' and
    /// '&gt;' of the next tag after one that was skipped, or -1 before any tag.
    /// </summary>
    protected int m_nCurrentIndex;
    protected int m_nCurrentTextMesh;
    
    protected int m_nStartFormattedIndex = -1;
    protected int m_nLastFormattedIndex = -1;
    
    protected float m_fTimer;
    protected float m_fTimeForOneLetter = .1f;

    protected string[] m_tMessageToShow;
    
    //--------------------------------------------------
    #region properties
    
    public override bool Visible
    {
        get
        {
            return base.Visible;
        }
        protected set
        {
            base.Visible = value;
            if (value == false)
            {
                // The handler is detached before Stop, so any stop event from this Stop does not
                // raise EventEndShowingMsg.
                _Blinking.EventStoppedBlinking -= EvEndBlinking;
                _Blinking.Stop();
            }
        }
    }
    
    protected override bool HasTextToShow
    {
        get
        {
            return m_tMessageToShow != null && m_tMessageToShow.Length > 0;
        }
    }

    #endregion
    //--------------------------------------------------
    
    protected sealed override void EvEndHidingBraces()
    {
        _Blinking.EventStoppedBlinking -= EvEndBlinking;
        FireEventEndHidingMsg();
    }
    
    //--------------------------------------------------
    #region unity callbacks
    void Update()
    {
        if (HasTextToShow)
        {
            m_fTimer += Time.deltaTime;
            // At most one step per frame; leftover time carries over, so after a slow frame the
            // next frames catch up one step each.
            if (m_fTimer >= m_fTimeForOneLetter)
            {                
                m_fTimer -= m_fTimeForOneLetter;
              
                // A '<' at the current index makes the index jump past its '>' and records the
                // next tag, which is then appended as closing markup while the text grows. With
                // "<b>Hi</b>!" the first step jumps to index 3 and shows "<b>H</b>".
                if (m_tMessageToShow[m_nCurrentTextMesh][m_nCurrentIndex] == '<' 
                   && m_nCurrentIndex > m_nStartFormattedIndex)
                {
                    m_nCurrentIndex = m_tMessageToShow[m_nCurrentTextMesh].IndexOf('>', m_nCurrentIndex + 1) + 1;
                   
                    m_nStartFormattedIndex = m_tMessageToShow[m_nCurrentTextMesh].IndexOf('<', m_nCurrentIndex);
                    m_nLastFormattedIndex = m_tMessageToShow[m_nCurrentTextMesh].IndexOf('>', m_nStartFormattedIndex);
                }
                
                //now show the new text
                if (m_nCurrentIndex < m_nStartFormattedIndex)
                {
                    _TextMeshes[m_nCurrentTextMesh].text = m_tMessageToShow[m_nCurrentTextMesh].Substring(0, m_nCurrentIndex + 1)
                        + m_tMessageToShow[m_nCurrentTextMesh].Substring(m_nStartFormattedIndex, m_nLastFormattedIndex - m_nStartFormattedIndex + 1);
                }
                else
                {
                    _TextMeshes[m_nCurrentTextMesh].text = m_tMessageToShow[m_nCurrentTextMesh].Substring(0, m_nCurrentIndex + 1);
                }
                
                //calc next text to show
                ++m_nCurrentIndex;
                // On reaching the character before the closing tag, the index jumps to that tag's
                // '>', so the next step shows the last inner letter and the whole tag together
                // ("<b>Hi</b>" in the example), and the step after that adds "!".
                if (m_nCurrentIndex == m_nStartFormattedIndex - 1)
                {
                    m_nCurrentIndex = m_nLastFormattedIndex;
                }
                
                //if we have finished currecnt's mesh we go to next, and if we don't have any, then end
                while (m_nCurrentIndex >= m_tMessageToShow[m_nCurrentTextMesh].Length)
                {
                    ++m_nCurrentTextMesh;
                    if (m_nCurrentTextMesh >= m_tMessageToShow.Length || m_nCurrentTextMesh >= _TextMeshes.Length)
                    {
                        // Blinking's stop event, subscribed in Show, ends the showing sequence.
                        _Blinking.Start();
                        enabled = false;
                        break;
                    }
                    else
                    {
                        m_nStartFormattedIndex = -1;
                        m_nLastFormattedIndex = -1;
                        m_nCurrentIndex = 0;
                    }
                }
            }
        }
        else
        {
            enabled = false;
        }
    }
    #endregion
    //--------------------------------------------------
    
    //this event is invoked by animation message when 
	//animation of braces is completed
    public override void EvEndAnimationMovingBraces()
    {
        //if we don't have a text to show, then end now
        if (!string.IsNullOrEmpty(m_tMessageToShow[m_nCurrentTextMesh]))
        {
            // Enabling Update starts typing; an empty first message ends the show at once instead.
            enabled = true;
        }
        else
        {
            FireEventEndShowingMsg();
        }
    }

    public override void Show ()
    {
        //reset variables before showing a new text    
        m_nStartFormattedIndex = -1;
        m_nLastFormattedIndex = -1;
        m_fTimer = 0;
        m_nCurrentIndex = 0;
        m_nCurrentTextMesh = 0;
        
        enabled = false;
        
        // Detaching before Stop and reattaching after keeps repeated Show calls from stacking the
        // handler, and keeps the old blink's stop from counting as the end of this message.
        _Blinking.EventStoppedBlinking -= EvEndBlinking;
        _Blinking.Stop();
        _Blinking.EventStoppedBlinking += EvEndBlinking;

        base.Show();
    }
    
    public override void Show(string strMessage)
    {
        // Text is stored before Show, because Show only resets the indices and
        // EvEndAnimationMovingBraces reads m_tMessageToShow.
        SetText(strMessage);
        Show();
    }
    
    public override void Show(string[] strMessages)
    {
        SetText(strMessages);
        Show();
    }
    
    public override void ShowNow(string strMessage)
    {
        _Blinking.EventStoppedBlinking -= EvEndBlinking;
        _Blinking.Stop();
        _Blinking.EventStoppedBlinking += EvEndBlinking;
        
        base.ShowNow(strMessage);
    }
    
    public override void HideNow()
    {
        _Blinking.EventStoppedBlinking -= EvEndBlinking;
        _Blinking.Stop();
        base.HideNow();    
    }
    
    protected override void SetText(string strMessage) 
    { 
        m_tMessageToShow  = new string[] { strMessage }; 
        // Spreads _TimeShowingText over the message length, tag characters included: 0.5 s over 20
        // characters gives 0.025 s per step.
        m_fTimeForOneLetter = _TimeShowingText / (float)m_tMessageToShow[0].Length;
    }
    
    protected override void SetText(string[] strMessages)
    { 
        m_tMessageToShow = strMessages; 
        int nTotalLength = 0;
        for(int i = 0; i < m_tMessageToShow.Length; ++i)
        {
            nTotalLength += m_tMessageToShow[i].Length;
        } 
        
        // Total length over all messages; an all-empty set divides by 1.
        m_fTimeForOneLetter = _TimeShowingText / (nTotalLength > 0 ? (float) nTotalLength : 1.0f);
    }
}
