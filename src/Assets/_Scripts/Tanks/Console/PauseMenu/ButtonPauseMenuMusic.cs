/*
 * Music volume control in the pause menu. It turns Up and Down virtual buttons, analog axes and
 * vertical drags into slider changes, and writes each new slider value straight to
 * GameSettings.MusicVolume. A press applies one step at once and, unless a limit has been reached,
 * enables the component so that Update repeats the step while the button is held. Release resets
 * the timers and disables the component again. Init loads the saved volume into the slider and
 * leaves Update off until input arrives.
 */
using UnityEngine;
using System;

public class ButtonPauseMenuMusic : ButtonConsoleSelectOption
{
    // Public Events
    public static event Action<ButtonPauseMenuMusic> EventButtonUnselected;
    public static event Action<ButtonPauseMenuMusic> EventButtonSelected;

    // Public Variables
    public VerticalSliderConsole _VolumeSlider;
    /// <summary>
    /// Step added or removed per press and per auto-repeat tick; the limits are checked against 0
    /// and 1.
    /// </summary>
    public float                 _DeltaVolume         = 0.1f;
    /// <summary>
    /// Seconds a button must be held before auto-repeat starts, in unscaled time.
    /// </summary>
    public float                 _TimeToStartSpeedUp  = 0.5f;
    /// <summary>
    /// Seconds between auto-repeat steps once repeating has started.
    /// </summary>
    public float                 _TimeBtwSpeedUp      = 0.25f;

    // Private Variables
    private float m_fTimerToSpeedUp;
    private float m_fTimerSpeedUp;
    /// <summary>
    /// Signed step applied by each auto-repeat tick: +_DeltaVolume for Up, -_DeltaVolume for Down,
    /// 0 when idle.
    /// </summary>
    private float m_fDeltaVolume;

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnDestroy()
    {
    }

    public override void Init()
    {
        base.Init();
        _VolumeSlider.SetValueNow(GameSettings.MusicVolume);
        enabled = false;
    }

    protected override void SetSelected(bool bSelected)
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

    public override void EvGamePadBtnDown(Action<TDialogComponent, Int32, Camera> performAction, Int32 playerId = -1)
    {
        base.EvGamePadBtnDown(performAction, playerId);
    }

    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, Int32, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);
        if (eButton == GameInput.EVirtualButton.Up)
        {
            _VolumeSlider.Value += _DeltaVolume;
            GameSettings.MusicVolume = _VolumeSlider.Value;

            // Auto-repeat is armed only when there is room left to rise; at 1 the single step is
            // all that happens.
            if (_VolumeSlider.Value < 1f)
            {
                m_fDeltaVolume = _DeltaVolume;
                enabled = true;
            }
        }
        else if (eButton == GameInput.EVirtualButton.Down)
        {
            _VolumeSlider.Value -= _DeltaVolume;
            GameSettings.MusicVolume = _VolumeSlider.Value;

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
    /// Runs only while enabled, on unscaled time, so repeating works regardless of Time.timeScale.
    /// With the defaults, holding Up from 0.3 gives 0.4 on the press, the first repeat about 0.75 s
    /// later, then one 0.1 step every 0.25 s until the value reaches 1.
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
                // Subtracting instead of zeroing carries the leftover time forward, so the tick
                // spacing does not drift with frame length.
                m_fTimerSpeedUp -= _TimeBtwSpeedUp;
                _VolumeSlider.Value += m_fDeltaVolume;
                GameSettings.MusicVolume = _VolumeSlider.Value;
                // Stops once the value reaches the limit in the direction of travel; a zero delta
                // matches both tests, so it stops at either end.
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

    public override void EvAxesUpdated(Vector2 axes, bool moved, Int32 playerId)
    {
        // Axis input is scaled by 10 and passed on as a drag: y = 0.5 becomes 5, which on a
        // 1080-pixel-high screen adds about 0.0046 per call.
        Vector3 vAxes = axes * 10f;
        enabled = true;
        EvDragUpDown(vAxes);
        m_fDeltaVolume = 0f;
    }

    public override void EvDragUpDown(Vector3 vDelta)
    {
        Single fValue = vDelta.y / TouchHeight;
        _VolumeSlider.Value += fValue;
        GameSettings.MusicVolume = _VolumeSlider.Value;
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
