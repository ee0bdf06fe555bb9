/*
 * Hides the popup _DelayToHideMsg seconds after blinking ends and the shown event has fired.
 */
using UnityEngine;

public class DlgMessagePopupTypistInOut : DlgMessagePopupTypist
{
    public float _DelayToHideMsg = 2.0f;

    protected override void EvEndBlinking ()
    {
        base.EvEndBlinking();
        m_EnumeratorDelay = DelayedHide(_DelayToHideMsg);
        CoroutineManager.singleton.StartCoroutine(m_EnumeratorDelay);
    }
}
