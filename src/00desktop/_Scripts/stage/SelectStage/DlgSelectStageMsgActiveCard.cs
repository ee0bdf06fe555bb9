/*
 * Popup that frames the active card's description and its countdown with animated braces. The
 * brace width is measured from the rendered text width plus _TimePanelWidth, so the braces enclose
 * both the text and the time panel. The base popup's brace hooks are redirected to
 * _CardAnimBraces.
 */
using UnityEngine;

public class DlgSelectStageMsgActiveCard : DlgMessagePopupCenterFadeIn
{
	public DlgMessagePopupBracesAnim _CardAnimBraces;
	public AlignItemsHorizontal _Align;

	public float _TimePanelWidth = 10f;
	private float m_fWidth;

	protected override void Awake ()
	{
		base.Awake ();
		_CardAnimBraces.EventAnimCompleted += EvEndAnimationMovingBraces;
	}

	public override void Show(string strMessage)
	{
		base.Show(strMessage);
		// Measured after base.Show has set the text, so the bounds match the new string.
		m_fWidth = _TextMeshes[0].GetComponent<Renderer>().bounds.size.x + _TimePanelWidth;
		_CardAnimBraces.Width = m_fWidth;
		_Align.Align();
	}

	public override void ShowNow(string strMessage)
	{
		// Removed before the re-add below so that repeated ShowNow calls attach the handler only
		// once.
		_BracesFadeInOut._EvEndShowing -= EvEndShowingBraces;
		InitText();
		_TextMeshes[0].text = strMessage;
		m_fWidth = _TextMeshes[0].GetComponent<Renderer>().bounds.size.x + _TimePanelWidth;
		_CardAnimBraces.Width = m_fWidth;
		// Rewinding to 1 puts the braces in their final open state with no animation.
		RewindAnimBraces(1f);
		SetVisible(true);
		_BracesFadeInOut._EvEndShowing += EvEndShowingBraces;
		_Align.Align();
	}

	protected sealed override void PlayAnimBraces()
	{
		_CardAnimBraces.Play(m_fWidth);
	}

	protected sealed override void StopAnimBraces()
	{
		_CardAnimBraces.Stop();
	}

	protected sealed override void RewindAnimBraces(float fTime)
	{
		_CardAnimBraces.Rewind(fTime);
	}
}
