/*
 * Hides the gamepad "next" prompt when the stage summary dialog is shown and fades it in when the
 * summary animation completes, so the prompt appears only after the counting ends.
 */
using UnityEngine;

public class DialogStageSummaryGamepadIcons : MonoBehaviour
{
    public DialogFadeInOut _BtnNext;

    #region METHODS
    void Awake()
    {
        DialogConsoleStageSummary.EventDialogShowed += EvDialogStageSummaryShowed;
        DialogConsoleStageSummary.EventAnimationCompleted += EvAnimationCompleted;
    }
    void OnDestroy()
    {
        DialogConsoleStageSummary.EventDialogShowed -= EvDialogStageSummaryShowed;
        DialogConsoleStageSummary.EventAnimationCompleted -= EvAnimationCompleted;
    }
    void EvDialogStageSummaryShowed()
    {
        _BtnNext.SetVisible(false);
    }
    void EvAnimationCompleted()
    {
        _BtnNext.Visible = true;
    }
    #endregion
}
