/*
 * Options entry that picks the game language with a string slider whose index is the language ID
 * minus 1. Pressing Up or Down steps one item and loads that language at once, then enables the
 * component so Update keeps stepping while the button is held, without loading. Release loads the
 * final language if it differs from m_nCurrentValue and stops the repeat. Drags move the slider by
 * fractions and load a language each time the whole index changes.
 */
using UnityEngine;
using System;
using static GameInput;

public class BtnSelectOptionLanguage : ButtonConsoleSelectOption
{
    public VerticalSliderStringsConsole _ItemSlider;    // Item from options slider

    /// <summary>
    /// Last index whose language was loaded. It is compared on release and during drags.
    /// </summary>
    private int m_nCurrentValue;                        // Slider current value
    /// <summary>
    /// -1, 0 or +1: the step Update applies while a button is held.
    /// </summary>
    private int m_nDeltaNextIndex = 0;                  // Next index to slide
    
    private float m_fTimerToSpeedUp = 0;                // Timer to speed up            (accumulated)
    private float m_fTimerSpeedUp = 0;                  // Timer to get the speed up    (accumulated)
        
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
        _ItemSlider.SetVisible(false);
    }

    public override void Init()
    {
        base.Init();

        // Converts the language ID to a slider index, so ID 3 shows index 2.
        _ItemSlider.SetValueNow((int)TSingleton<LocalizationManager>.singleton.SelectedLanguage - 1);
        _ItemSlider.SetVisible(false);
        enabled = false;
    }

    void Update()
    {
        // Hold timing: nothing happens for _TimeToStartSpeedUp, then one step per _TimeBtwSpeedUp.
        // With the defaults the first repeat comes about 0.75 s after the press, then one every
        // 0.25 s.
        if (m_fTimerToSpeedUp < _TimeToStartSpeedUp)
        {
            m_fTimerToSpeedUp += Time.unscaledDeltaTime;
        }
        else
        {
            m_fTimerSpeedUp += Time.unscaledDeltaTime;

            if (m_fTimerSpeedUp >= _TimeBtwSpeedUp)
            {
                // Subtracting the interval instead of zeroing it keeps leftover time, so steps
                // stay evenly spaced on slow frames.
                m_fTimerSpeedUp -= _TimeBtwSpeedUp;

                // Next item
                _ItemSlider.Value += m_nDeltaNextIndex;

                // Stops at either end of the slider and resets both timers, so the next hold waits
                // for the delay again.
                if ((m_nDeltaNextIndex >= 0 && _ItemSlider.Value >= _ItemSlider.MaxValue) || (m_nDeltaNextIndex <= 0 && _ItemSlider.Value <= 0))
                {
                    m_nDeltaNextIndex = 0;
                    m_fTimerSpeedUp = 0;
                    m_fTimerToSpeedUp = 0;
                    enabled = false;
                }
            }
        }
    }

    protected override void SetSelected(bool bSelected)
    {
        base.SetSelected(bSelected);
        _ItemSlider.Visible = bSelected;
    }

    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        _ItemSlider.SetVisible(bVisible);
    }

    public override void EvVirtualButtonPressed(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);

        if (eButton == EVirtualButton.Up)
        {
            // The cast truncates the float value before adding 1, turning the index back into a
            // language ID.
            LocalizationManager.ELanguageID languageID = (LocalizationManager.ELanguageID)(int)(_ItemSlider.Value + 1);

            // ENGLISH is the end reached by Up and TURKISH the end reached by Down. At either end
            // the press loads nothing.
            if (languageID != LocalizationManager.ELanguageID.ENGLISH)
            {
                _ItemSlider.Value--;
                TSingleton<LocalizationManager>.singleton.LoadLanguage((LocalizationManager.ELanguageID)(int)(_ItemSlider.Value + 1));
            }

            // Starts repeating only when at least one more step toward 0 remains.
            if (_ItemSlider.Value - 1 >= 0)
            {
                m_nCurrentValue = _ItemSlider.ValueToInt;
                
                m_nDeltaNextIndex = -1;
                enabled = true;
            }
        }
        else if (eButton == EVirtualButton.Down)
        {
            LocalizationManager.ELanguageID languageID = (LocalizationManager.ELanguageID)(int)(_ItemSlider.Value + 1);

            if (languageID != LocalizationManager.ELanguageID.TURKISH)
            {
                _ItemSlider.Value++;
                TSingleton<LocalizationManager>.singleton.LoadLanguage((LocalizationManager.ELanguageID)(int)(_ItemSlider.Value + 1));
            }

            if (_ItemSlider.Value + 1 <= _ItemSlider.MaxValue)
            {
                m_nCurrentValue = _ItemSlider.ValueToInt;
                
                m_nDeltaNextIndex = 1;
                enabled = true;
            }
        }
    }

    public override void EvVirtualButtonReleased(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonReleased(eButton, playerId, performAction);

        if (eButton == EVirtualButton.Up || eButton == EVirtualButton.Down)
        {
            // Example: holding Up from index 5 loads index 4 on press, and Update moves on to 3
            // and then 2. Release loads index 2 and records it.
            if (_ItemSlider.Value != m_nCurrentValue)
            {
                TSingleton<LocalizationManager>.singleton.LoadLanguage((LocalizationManager.ELanguageID)(int)(_ItemSlider.Value + 1));
                m_nCurrentValue = _ItemSlider.ValueToInt;
            }

            m_nDeltaNextIndex = 0;
            m_fTimerSpeedUp = 0;
            m_fTimerToSpeedUp = 0;
            enabled = false;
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

    public override void EvDragUpDown(Vector3 vDelta)
    {
        // Drags are damped to 30% and subtracted, so positive y lowers the index. On a 1000-pixel
        // screen with 10 items, 100 pixels move the value by 0.3.
        vDelta.y *= 0.3f;
        _ItemSlider.Value -= vDelta.y / TouchHeight * _ItemSlider.NumItems;
        
        int nValue = _ItemSlider.ValueToInt;

        if (nValue != m_nCurrentValue)
        {
			TSingleton<LocalizationManager>.singleton.LoadLanguage((LocalizationManager.ELanguageID)(_ItemSlider.ValueToInt + 1));
            m_nCurrentValue = nValue;
            // Snaps the slider to the whole index whose language was just loaded.
            _ItemSlider.Value = nValue;
            enabled = true;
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
