/*
 * Options entry that shows whether mouse input is on with a two-item slider: index 0 when
 * GameSettings.MouseEnabled is true, 1 otherwise. Button presses reach only the base class, so the
 * setting is not changed here. Refresh resyncs the slider after the setting changes elsewhere. The
 * slider is hidden at Init and when the options dialog shows, and visible while the entry is
 * selected.
 */
using UnityEngine;
using static GameInput;
using System;

public class BtnSelectOptionMouse : ButtonConsoleSelectOption
{
    public VerticalSliderStringsConsole _EnabledSlider;          // Enabled options slider

    protected override void Awake()
    {
        base.Awake();
		DialogConsoleOptions.EventDialogShowed += EvBtnOptionsPressed;
    }

    void OnDestroy()
    {
		DialogConsoleOptions.EventDialogShowed -= EvBtnOptionsPressed;
    }

    // Btn options pressed
    private void EvBtnOptionsPressed()
    {
        _EnabledSlider.SetVisible(false);
    }

    public override void Init()
    {
        base.Init();

        _EnabledSlider.SetValueNow(GetIndex());
        _EnabledSlider.SetVisible(false);
    }

    protected override void SetSelected(bool bSelected)
    {
        base.SetSelected(bSelected);
        _EnabledSlider.Visible = bSelected;
    }

    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        _EnabledSlider.SetVisible(bVisible);
    }

    public override void EvVirtualButtonPressed(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);
    }

    // Get bool index
    private int GetIndex()
    {
        return GameSettings.MouseEnabled ? 0 : 1;
    }

    public void Refresh()
    {
        _EnabledSlider.SetValueNow(GetIndex());
    }
}
