/*
 * Shows a fader while a controls console button is selected, hides it on unselect, and forces it
 * hidden through SetVisible whenever the options dialog opens. All three events are static, so
 * they are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class PanelOptionsControls : MonoBehaviour
{
    public DialogFadeInOut _Fader;

    public void Awake()
    {
        ButtonConsoleControls.EventButtonSelected += EvButtonSelected;
        ButtonConsoleControls.EventButtonUnselected += EvButtonUnselected;

        DialogConsoleOptions.EventDialogShowed += EvBtnOptionsPressed;
    }

    public void OnDestroy()
    {
        ButtonConsoleControls.EventButtonSelected -= EvButtonSelected;
        ButtonConsoleControls.EventButtonUnselected -= EvButtonUnselected;

        DialogConsoleOptions.EventDialogShowed -= EvBtnOptionsPressed;
    }

    private void EvBtnOptionsPressed()
    {
        _Fader.SetVisible(false);
    }

    void EvButtonSelected(ButtonConsoleControls pButton)
    {
        _Fader.Visible = true;
    }

    void EvButtonUnselected(ButtonConsoleControls pButton)
    {
        _Fader.Visible = false;
    }
}
