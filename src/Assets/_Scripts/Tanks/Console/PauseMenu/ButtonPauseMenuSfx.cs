/*
 * Sound-effects volume control for the pause menu. It works like the music control but writes
 * GameSettings.SfxVolume, and it plays a click on every Up or Down step, immediate or repeated, so
 * the player hears the new level. The click is the button's own _SfxGamePadBtnDown when set,
 * otherwise the DialogManager default. A press steps the slider and, unless a limit has been
 * reached, enables Update to repeat the step after a hold delay. Release resets the timers and
 * disables the component. Analog axes leave Update disabled here.
 */
using UnityEngine;
using System;

public class ButtonPauseMenuSfx : ButtonConsoleSelectOption
{
    // Public Events
    public static event Action<ButtonPauseMenuSfx> EventButtonUnselected;
    public static event Action<ButtonPauseMenuSfx> EventButtonSelected;

    // Public Variables
    public VerticalSliderConsole _VolumeSlider;
    public float                 _DeltaVolume       = 0.1f;
    public float                 _TimeToStartSpeedUp  = 0.5f;
    public float                 _TimeBtwSpeedUp      = 0.25f;

    // Private Variables
    private float m_fTimerToSpeedUp;
    private float m_fTimerSpeedUp;
    private float m_fDeltaVolume;

    protected override sealed void Awake()
    {
        base.Awake();
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// The slider is loaded from the saved volume and Update is disabled before the base Init runs.
    /// </summary>
    public override sealed void Init()
    {
        _VolumeSlider.SetValueNow(GameSettings.SfxVolume);
        enabled = false;
        base.Init();
    }

    protected override sealed void SetSelected(bool bSelected)
    {
        if (!bSelected && IsSelected)
        {
            if (EventButtonUnselected != null)
                EventButtonUnselected(this);
        }
        base.SetSelected(bSelected);
        if (bSelected)
        {
            if (EventButtonSelected != null)
                EventButtonSelected(this);
        }
    }

    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, Int32, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);
        if (eButton == GameInput.EVirtualButton.Up)
        {
            _VolumeSlider.Value += _DeltaVolume;
            GameSettings.SfxVolume = _VolumeSlider.Value;
            PlayAudio(_SfxGamePadBtnDown != null ? _SfxGamePadBtnDown : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);

            // Repeat is armed only if there is room above; at 1 one step and one click happen and
            // nothing repeats.
            if (_VolumeSlider.Value < 1f)
            {
                m_fDeltaVolume = _DeltaVolume;
                enabled = true;
            }
        }
        else if (eButton == GameInput.EVirtualButton.Down)
        {
            _VolumeSlider.Value -= _DeltaVolume;
            GameSettings.SfxVolume = _VolumeSlider.Value;
            PlayAudio(_SfxGamePadBtnDown != null ? _SfxGamePadBtnDown : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);

            if (_VolumeSlider.Value > 0f)
            {
                m_fDeltaVolume = -_DeltaVolume;
                enabled = true;
            }
        }
    }

    public override void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, Int32, Camera> performAction)
    {
        base.EvVirtualButtonReleased(eButton, playerId, performAction);
        if (eButton == GameInput.EVirtualButton.Up ||
            eButton == GameInput.EVirtualButton.Down)
        {
            m_fDeltaVolume = 0f;
            m_fTimerSpeedUp = 0f;
            m_fTimerToSpeedUp = 0f;
            enabled = false;
        }
    }

    /// <summary>
    /// Runs only while enabled, on unscaled time, so it keeps counting regardless of
    /// Time.timeScale. With the defaults, holding Down from 0.5 gives 0.4 at once, the first repeat
    /// about 0.75 s later, and then one 0.1 step with a click every 0.25 s.
    /// </summary>
    void Update()
    {
        if (m_fTimerToSpeedUp < _TimeToStartSpeedUp)
        {
            m_fTimerToSpeedUp += Time.unscaledDeltaTime;
        }
        else
        {
            m_fTimerSpeedUp += Time.unscaledDeltaTime;

            if (m_fTimerSpeedUp >= _TimeBtwSpeedUp)
            {
                // Carrying the leftover time instead of zeroing keeps the tick spacing from
                // drifting with frame length.
                m_fTimerSpeedUp -= _TimeBtwSpeedUp;
                _VolumeSlider.Value += m_fDeltaVolume;
                GameSettings.SfxVolume = _VolumeSlider.Value;
                PlayAudio(_SfxGamePadBtnDown != null ? _SfxGamePadBtnDown : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);

                // Stops at the limit in the direction of travel; a zero delta matches both tests
                // and so stops at either end.
                if ((m_fDeltaVolume >= 0 && _VolumeSlider.Value >= 1f) ||
                    (m_fDeltaVolume <= 0 && _VolumeSlider.Value <= 0f))
                {
                    m_fDeltaVolume = 0f;
                    m_fTimerSpeedUp = 0f;
                    m_fTimerToSpeedUp = 0f;
                    enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Screen height in pixels, so a drag across the full screen height moves the volume by 1.
    /// </summary>
    private float TouchHeight
    {
        get {
            return Screen.height;
        }
    }

    /// <summary>
    /// Analog input disables Update and applies the axis, scaled by 10, as a single drag, so the
    /// stick changes the volume only by each call's drag amount and plays no click.
    /// </summary>
    public override void EvAxesUpdated(Vector2 axes, bool moved, Int32 playerId)
    {
        Vector3 vAxes = axes * 10f;
        enabled = false;
        EvDragUpDown(vAxes);
        m_fDeltaVolume = 0f;
    }

    /// <summary>
    /// Converts a vertical drag in pixels into a fraction of the screen height and adds it to the
    /// slider; a 108-pixel drag on a 1080-pixel screen adds 0.1.
    /// </summary>
    public override void EvDragUpDown(Vector3 vDelta)
    {
        Single fValue = vDelta.y / TouchHeight;
        _VolumeSlider.Value += fValue;
        GameSettings.SfxVolume = _VolumeSlider.Value;
        m_fDeltaVolume = -fValue;
    }

    public override Boolean HasDragUpDown
    {
        get
        {
            return true;
        }
    }
}
