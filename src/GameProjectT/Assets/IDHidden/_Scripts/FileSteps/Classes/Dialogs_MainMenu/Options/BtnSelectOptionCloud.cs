/*
 * Options entry that switches cloud saving with a two-item slider, where index 0 means enabled and
 * 1 means disabled. Up, or a drag into index 0, calls EnableCloud, and the slider moves to 0 only
 * when IDCloudManager raises EventCloudEnabled. Down, or a drag into a non-zero index, sets the
 * slider to 1 itself before calling DisableCloud. Each real change stores 1 under
 * "BtnCloudPressed". The slider is visible only while the entry is selected.
 */
using UnityEngine;
using static GameInput;
using System;

public class BtnSelectOptionCloud : ButtonConsoleSelectOption
{
    public VerticalSliderStringsConsole _EnabledSlider;          // Enabled options slider
    

    protected override void Awake()
    {
        base.Awake();
        IDCloudManager.EventCloudEnabled += EvCloudEnabled;
    }

    void OnDestroy()
    {
        IDCloudManager.EventCloudEnabled -= EvCloudEnabled;
    }

    // Cloud enabled
    void EvCloudEnabled()
    {
        // This is the only path that moves the slider to enabled after EnableCloud, so keep the
        // subscription if enabling changes.
        _EnabledSlider.Value = 0;
    }

    public override void Init()
    {
        base.Init();

        // The slider is set from the current cloud state and stays hidden until the entry is
        // selected.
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

        if (eButton == EVirtualButton.Up) // Enable cloud
        {
            // When the cloud is already in the requested state, these checks skip both the call
            // and the preference write.
            if (!IDCloudWrapper.CloudEnabled)
            {
                PlayerPrefsWrapper.SetInt("BtnCloudPressed", 1);
                TSingleton<IDCloudManager>.singleton.EnableCloud(); // this sends the event EvCloudEnabled
            }
        }
        if (eButton == EVirtualButton.Down) // Disable cloud
        {
            if (IDCloudWrapper.CloudEnabled)
            {
                _EnabledSlider.Value = 1;
                TSingleton<IDCloudManager>.singleton.DisableCloud();
                PlayerPrefsWrapper.SetInt("BtnCloudPressed", 1);
            }
        }
    }

    // Get bool index
    private int GetIndex()
    {
        return IDCloudWrapper.CloudEnabled ? 0 : 1;
    }

    public void Refresh()
    {
        // Resyncs the slider with IDCloudWrapper.CloudEnabled after the state has changed
        // elsewhere.
        _EnabledSlider.SetValueNow(GetIndex());
    }

    // Get screen touch height
    private float TouchHeight
    {
        get
        {
            return (float)Screen.height;
        }
    }

    public override void EvDragUpDown(Vector3 vDelta)
    {
        int nCurIndex = _EnabledSlider.ValueToInt;

        // Turns the pixel drag into slider items. With 2 items on a 1080-pixel screen, a 540-pixel
        // drag moves the value by 1, and positive y moves toward disabled.
        _EnabledSlider.Value += vDelta.y / TouchHeight * _EnabledSlider.NumItems;

        int nNewIndex = _EnabledSlider.ValueToInt;

        // Acts only when the whole index changes, so small drags within one item do nothing.
        if (nNewIndex != nCurIndex)
        {
            if (nNewIndex == 0)
            {
                if (!IDCloudWrapper.CloudEnabled)
                {
                    PlayerPrefsWrapper.SetInt("BtnCloudPressed", 1);
                    TSingleton<IDCloudManager>.singleton.EnableCloud(); // this sends the event EvCloudEnabled
                }
            }
            else
            {
                if (IDCloudWrapper.CloudEnabled)
                {
                    // Snaps a fractional drag value onto the disabled item.
                    _EnabledSlider.Value = 1;
                    TSingleton<IDCloudManager>.singleton.DisableCloud();
                    PlayerPrefsWrapper.SetInt("BtnCloudPressed", 1);
                }
            }
        }        
    }

    public override bool HasDragUpDown
    {
        get
        {
            return true;
        }
    }
}
