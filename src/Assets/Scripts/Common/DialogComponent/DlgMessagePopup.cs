/*
 * Base message popup that shows itself in stages: the braces fader fades in, its end-of-showing
 * event plays the braces animation, and an animation event on that clip calls
 * EvEndAnimationMovingBraces, which raises EventEndShowingMsg. Hiding goes through the Visible
 * setter, which stops the delayed hide and the animation before fading out; the fader's
 * end-of-hiding event then raises EventEndHidingMsg. m_EnumeratorDelay is the one pending delayed
 * hide, shared with subclasses that start DelayedHide on CoroutineManager. The Show overloads that
 * take text ignore it here; subclasses override them and call SetText.
 */
using System.Collections;
using UnityEngine;
using System;

public class DlgMessagePopup: MonoBehaviour
{

    //--------------------------------------------------
    #region vars
    [Header("Fade")]
    public DialogFadeInOut   _BracesFadeInOut;

    [Header("Settings")]
    public Animation  _AnimBracesMoving;

    [ArrayPrettyIndexer(1, "Text Mesh")]
    public TextMesh[] _TextMeshes;

    /// <summary>
    /// Holds the running DelayedHide, if any, so StopAnimCoroutines can stop it; null when none is
    /// pending.
    /// </summary>
    protected IEnumerator m_EnumeratorDelay;

    #endregion
    //--------------------------------------------------
	
    public virtual bool Visible
    {
        get
        {
            return _BracesFadeInOut.Visible;
        }
        protected set
        {
            if (!value)
            {
                // On hide, the pending delay and the braces animation are stopped before the
                // fade-out starts.
                StopAnimCoroutines();
                StopAnimBraces();
            }

            _BracesFadeInOut.Visible = value;
        }
    }

    public event System.Action EventEndShowingMsg;
    public event System.Action EventEndHidingMsg;

    //--------------------------------------------------
    #region properties

    protected virtual bool HasTextToShow { get { return true; } }

    #endregion
    //--------------------------------------------------

    //--------------------------------------------------
    #region unity callbacks
    protected virtual void Awake()
    {
        // Subscribed once in Awake; a subclass overriding Awake must call base or the show and
        // hide chain never starts.
        _BracesFadeInOut._EvEndShowing += EvEndShowingBraces;
        _BracesFadeInOut._EvEndHiding  += EvEndHidingBraces;
    }

    protected virtual void OnDestroy()
    {
    }
    #endregion
    //--------------------------------------------------

    protected virtual void InitText()
    {
        for(int i = 0; i < _TextMeshes.Length; ++i)
        {
            _TextMeshes[i].text = string.Empty;
        }
    }

    protected virtual void EvEndShowingBraces()
    {
        PlayAnimBraces();
    }

    protected virtual void EvEndHidingBraces()
    {
        FireEventEndHidingMsg();
    }

    //this event is invoked by animation message when 
    //animation of braces is completed
    public virtual void EvEndAnimationMovingBraces()
    {
        FireEventEndShowingMsg();
    }

    //this event is invoked by animation message when 
    //blinking animation is completed
    protected virtual void EvEndBlinking()
    {
        FireEventEndShowingMsg();
    }

    protected void FireEventEndShowingMsg()
    {
        if (EventEndShowingMsg != null)
        {
            EventEndShowingMsg();
        }
    }

    protected void FireEventEndHidingMsg()
    {
        if (EventEndHidingMsg != null)
        {
            EventEndHidingMsg();
        }
    }

    protected virtual IEnumerator DelayedHide(float fDelay)
    {
        // A delay of zero or less hides without waiting.
        if (fDelay > 0)
        {
            yield return new WaitForSeconds(fDelay);
        }
        Visible = false;
        m_EnumeratorDelay = null;
    }

    public virtual void Show(string strMessage)
    {
        Show();
    }

    public virtual void Show(string[] strMessages)
    {
        Show();
    }

    public virtual void Show()
    {
        // Resets to a hidden, empty state with the braces posed at the start of their clip before
        // Visible = true starts the fade-in, so every Show replays the whole sequence even when
        // already visible.
        StopAnimCoroutines();
        SetVisible(false);

        InitText();
        RewindAnimBraces(0);
        
        Visible = true;
    }

    public virtual void ShowNow(string strMessage)
    {
        InitText();
        // Needs at least one text mesh; the braces are posed at the clip's last frame and shown
        // through SetVisible rather than the Visible property that Show uses.
        _TextMeshes[0].text = strMessage;
        RewindAnimBraces(_AnimBracesMoving.clip.length);
        SetVisible(true);
    }

    public virtual void Hide()
    {
        if (Visible)
        {
            Visible = false;
        }
    }

    public virtual void HideNow()
    {
        if (Visible)
        {
            // StopAllCoroutines only covers coroutines on this component; the delayed hide runs on
            // CoroutineManager, so StopAnimCoroutines stops it separately.
            StopAllCoroutines();
            StopAnimCoroutines();
            StopAnimBraces();
            SetVisible(false);
        }
    }

    protected virtual void SetVisible(bool bVisible)
    {
        _BracesFadeInOut.SetVisible(bVisible);
    }

    protected virtual void SetText(string strMessage)
    {
        _TextMeshes[0].text = strMessage;
    }

    protected virtual void SetText(string[] strMessages)
    {
        // Messages or meshes beyond the shorter of the two are left alone.
        for (int i = 0; i < strMessages.Length && i < _TextMeshes.Length; ++i)
        {
            _TextMeshes[i].text = strMessages[i];
        }
    }

    protected virtual void PlayAnimBraces()
    {
        _AnimBracesMoving.Play();
    }

    protected virtual void StopAnimBraces()
    {
        _AnimBracesMoving.Stop();
    }

    protected virtual void RewindAnimBraces(float fTime)
    {
        _AnimBracesMoving.Rewind();
        // Samples the clip onto this GameObject at fTime seconds, posing it without playing.
        _AnimBracesMoving.clip.SampleAnimation(gameObject, fTime);
    }

    protected virtual void StopAnimCoroutines()
    {
        if (m_EnumeratorDelay != null)
        {
            CoroutineManager.singleton.StopChildCoroutine(m_EnumeratorDelay);
            m_EnumeratorDelay = null;
        }
    }
}
