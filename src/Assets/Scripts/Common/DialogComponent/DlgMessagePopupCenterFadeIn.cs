/*
 * Adds a centre fader that appears only after the braces animation finishes; EventEndShowingMsg
 * then fires when the centre fade ends rather than when the braces stop. Hiding the popup also
 * hides the centre, and SetVisible drives both faders together.
 */
using UnityEngine;

public class DlgMessagePopupCenterFadeIn: DlgMessagePopup
{
    [Header("Center")]
    public DialogFadeInOut _FaderCenter;

	public override void EvEndAnimationMovingBraces()
	{
		_FaderCenter.Visible = true;
	}

    //--------------------------------------------------
    #region properties

    /// <summary>
    ///  set to false, to hide "Center" message as well
    /// </summary>
    public sealed override bool Visible
    {
        get
        {
            return base.Visible;
        }
        protected set
        {
            base.Visible = value;

            // Showing leaves the centre hidden; EvEndAnimationMovingBraces shows it later.
            if (value == false)
            {
                _FaderCenter.Visible = value;
            }
        }
    }

    protected override void Awake ()
    {
        base.Awake();
        _FaderCenter._EvEndShowing += EvCenterEndShowing;
    }

    #endregion
    //--------------------------------------------------
  
    protected sealed override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        _FaderCenter.SetVisible(bVisible);
    }

    protected virtual void EvCenterEndShowing()
    {
        FireEventEndShowingMsg();
    }

    public override void Show(string strMessage)
    {
        base.Show(strMessage);
        // InitText is empty here, so Show does not clear the text; it is written right after the
        // reset.
        SetText(strMessage);
    }

    public override void Show(string[] strMessages)
    {
        base.Show(strMessages);
        SetText(strMessages);
    }

    protected override void InitText ()
    {
    }
}
