/*
 * Options entry that picks the graphics quality level with a string slider. The index is saved
 * under "cfg_GraphicsQuality" and applied through QualityManager. Up lowers and Down raises the
 * index by one on press and applies it at once. Holding then lets Update step the slider without
 * applying, and release applies the final index. A change of selection cancels any repeat in
 * progress.
 */
using UnityEngine;
using static GameInput;
using System;

public class BtnSelectOptionQuality : ButtonConsoleSelectOption
{
    [Header("Button Quality Settings")]
    public VerticalSliderStringsConsole _ItemSlider;    // Item from options slider

    private int m_nCurrentValue;                        // Slider current value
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

        // The stored value is clamped to 0..2, so an out-of-range preference still maps to a
        // slider item.
        int nIdx = Mathf.Clamp(PlayerPrefsWrapper.GetInt("cfg_GraphicsQuality"), 0, 2);
        _ItemSlider.SetValueNow(nIdx);
        _ItemSlider.SetVisible(false);
        enabled = false;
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

            // Hold timing: after _TimeToStartSpeedUp, one step per _TimeBtwSpeedUp, with leftover
            // time carried over.
            if (m_fTimerSpeedUp >= _TimeBtwSpeedUp)
            {
                m_fTimerSpeedUp -= _TimeBtwSpeedUp;

                // Next item
                _ItemSlider.Value += m_nDeltaNextIndex;

                // Stops at index 0 or MaxValue. For example, holding Up from 2 gives 1 on press
                // and 0 about 0.75 s later with the defaults, then stops.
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
        // Clearing the repeat here keeps a hold from moving the slider after focus moves to
        // another entry.
        m_nDeltaNextIndex = 0;
        m_fTimerSpeedUp = 0;
        m_fTimerToSpeedUp = 0;
        enabled = false;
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
            if(_ItemSlider.Value > 0)
            {
                _ItemSlider.Value--;
                SetQualityLevel(_ItemSlider.ValueToInt);
            }
            
            // The index is never negative, so this starts the repeat on every Up press, including
            // at index 0.
            if (_ItemSlider.Value >= 0)
            {
                m_nCurrentValue = _ItemSlider.ValueToInt;

                m_nDeltaNextIndex = -1;
                enabled = true;
            }
        }
        else if (eButton == EVirtualButton.Down)
        {
            if (_ItemSlider.Value < _ItemSlider.MaxValue)
            {
                _ItemSlider.Value++;
                SetQualityLevel(_ItemSlider.ValueToInt);
            }

            if (_ItemSlider.Value <= _ItemSlider.MaxValue)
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
            // Example: holding Up from 2 applies 1 on press. Update then reaches 0, and release
            // sees that 0 differs from 1 and applies 0.
            if (_ItemSlider.Value != m_nCurrentValue)
            {
                m_nCurrentValue = _ItemSlider.ValueToInt;
                SetQualityLevel(m_nCurrentValue);
            }

            m_nDeltaNextIndex = 0;
            m_fTimerSpeedUp = 0;
            m_fTimerToSpeedUp = 0;
            enabled = false;
        }
    }

    public void SetQualityLevel(int nQualityLevel)
    {
        // Stores the index that Init reads back, then applies it by casting the index straight to
        // CustomQualityLevel.
        PlayerPrefsWrapper.SetInt("cfg_GraphicsQuality", nQualityLevel);
        QualityManager.SelectQuality((CustomQualityLevel)nQualityLevel, true, 0);
    }
}
