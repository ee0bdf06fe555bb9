/*
 * Options entry that sets music volume with a slider whose repeat stops at 0 and 1, writing every
 * change to GameSettings.MusicVolume at once. Up and Down apply one _DeltaVolume step, then enable
 * the component so Update keeps stepping while the button is held. Release resets the timers and
 * disables the component. Axis input and touch drags change the volume by drag distance over
 * screen height.
 */
using UnityEngine;
using static GameInput;
using System;

public class BtnSelectOptionMusic : ButtonConsoleSelectOption
{
    public VerticalSliderConsole _VolumeSlider;         // Volume slider console

    private float m_fTimerToSpeedUp;                    // Timer to speed up            (accumulated)
    private float m_fTimerSpeedUp;                      // Timer to get the speed up    (accumulated)
    /// <summary>
    /// Signed change that Update applies per step. At 0, Update's steps add nothing.
    /// </summary>
    private float m_fDeltaVolume;                       // Delta volume

    public float _DeltaVolume = 0.1f;                   // Volume steps
    public float _TimeToStartSpeedUp = 0.5f;            // Time to start the speed up
    public float _TimeBtwSpeedUp = 0.25f;               // Time between speed ups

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
        _VolumeSlider.SetVisible(false);
    }

    public override void Init()
    {
        base.Init();

        _VolumeSlider.SetValueNow(GameSettings.MusicVolume);
        _VolumeSlider.SetVisible(false);
        enabled = false;
    }

    protected override void SetSelected(bool bSelected)
    {
        base.SetSelected(bSelected);
        _VolumeSlider.Visible = bSelected;
    }

    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        _VolumeSlider.SetVisible(bVisible);
    }

    public override void EvVirtualButtonPressed(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);

        if (eButton == EVirtualButton.Up)
        {
            // Add volume
            _VolumeSlider.Value += _DeltaVolume;
            GameSettings.MusicVolume = _VolumeSlider.Value;

            // Example: from 0.5 the press sets 0.6 and starts the repeat. From 0.95 the value is
            // no longer below 1 after the step, so no repeat starts.
            if (_VolumeSlider.Value < 1)
            {
                m_fDeltaVolume = _DeltaVolume;
                enabled = true;
            }
        }
        else if (eButton == EVirtualButton.Down)
        {
            // Less volume
            _VolumeSlider.Value -= _DeltaVolume;
            GameSettings.MusicVolume = _VolumeSlider.Value;

            if (_VolumeSlider.Value > 0)
            {
                m_fDeltaVolume = -_DeltaVolume;
                enabled = true;
            }
        }
    }

    public override void EvVirtualButtonReleased(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonReleased(eButton, playerId, performAction);

        if (eButton == EVirtualButton.Up || eButton == EVirtualButton.Down)
        {
            m_fDeltaVolume = 0;
            m_fTimerSpeedUp = 0;
            m_fTimerToSpeedUp = 0;
            enabled = false;
        }
    }

    void Update()
    {
        if (m_fTimerToSpeedUp < _TimeToStartSpeedUp)
        {
            m_fTimerToSpeedUp += Time.unscaledDeltaTime;
        }
        else
        {
            m_fTimerSpeedUp += Time.unscaledDeltaTime;

            // With the defaults the first repeat comes about 0.75 s after the press, then one
            // every 0.25 s. Subtracting the interval keeps leftover time.
            if (m_fTimerSpeedUp >= _TimeBtwSpeedUp)
            {
                m_fTimerSpeedUp -= _TimeBtwSpeedUp;

                // Next item
                _VolumeSlider.Value += m_fDeltaVolume;
                GameSettings.MusicVolume = _VolumeSlider.Value;

                // Stops at the end the step moves toward and resets the timers for the next hold.
                if ((m_fDeltaVolume >= 0 && _VolumeSlider.Value >= 1) || (m_fDeltaVolume <= 0 && _VolumeSlider.Value <= 0))
                {
                    m_fDeltaVolume = 0;
                    m_fTimerSpeedUp = 0;
                    m_fTimerToSpeedUp = 0;
                    enabled = false;
                }
            }
        }
    }

    // Get screen touch height
    private float TouchHeight
    {
        get
        {
            return (float)Screen.height;
        }
    }

    public override void EvAxesUpdated(Vector2 axes, bool moved, int playerId)
    {
        Vector3 v = axes * 10;
        // Enabling lets Update run, but m_fDeltaVolume is set to 0 after the drag. Update's steps
        // then add nothing, and it stops only once the volume sits at 0 or 1 or a button release
        // disables it.
        enabled = true;
        EvDragUpDown(v);
        m_fDeltaVolume = 0;
    }

    public override void EvDragUpDown(Vector3 vDelta)
    {
        // Example: a 108-pixel drag on a 1080-pixel screen raises the volume by 0.1. An axis value
        // of 0.5 arrives here as 5 pixels.
        float fY = vDelta.y / TouchHeight;
        _VolumeSlider.Value += fY;
        GameSettings.MusicVolume = _VolumeSlider.Value;
        // The opposite sign is stored as the repeat step, and EvAxesUpdated clears it right after.
        m_fDeltaVolume = -fY;
    }

    public override bool HasDragUpDown
    {
        get
        {
            return true;
        }
    }
}
