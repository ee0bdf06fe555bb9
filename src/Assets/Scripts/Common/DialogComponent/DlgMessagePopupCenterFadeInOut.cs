/*
 * After the centre finishes showing, raises EventEndShowingMsg and schedules DelayedHide after
 * _DelayToHide seconds; Show cancels any pending hide first.
 */
using UnityEngine;

public class DlgMessagePopupCenterFadeInOut:DlgMessagePopupCenterFadeIn
{
	public float _DelayToHide;
	
	protected sealed override void EvCenterEndShowing ()
	{
		FireEventEndShowingMsg();
		
		m_EnumeratorDelay = DelayedHide(_DelayToHide);
		CoroutineManager.singleton.StartCoroutine(m_EnumeratorDelay);
	}
	
	public override void Show ()
	{
		if (m_EnumeratorDelay != null)
		{
			CoroutineManager.singleton.StopCoroutine(m_EnumeratorDelay);
			m_EnumeratorDelay = null;
		}
		base.Show ();
		
	}
}
