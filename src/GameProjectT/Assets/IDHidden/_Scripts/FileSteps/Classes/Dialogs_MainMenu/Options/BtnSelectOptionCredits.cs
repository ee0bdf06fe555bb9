/*
 * Options entry that scrolls a credits panel while selected. Up and Down set a signed speed and
 * enable the component, so Update scrolls every frame. Releasing either button sets the speed to
 * zero and disables the component again. Analog axes and touch drags scroll through EvDragUpDown,
 * scaled by screen height. Showing the options dialog hides the scroller.
 */
using UnityEngine;
using static GameInput;
using System;

public class BtnSelectOptionCredits : ButtonConsoleSelectOption
{
    public CreditsScroller _CreditsSctroller;           // Credits scroller

    public float _SpeedUp = 10;                         // Speed of button up axis
    public float _RemoteDrag = 10;                      // Drag in pixels of a remote axis

    private float m_fDeltaSpeedUp;                      // Delta position to speed up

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
        _CreditsSctroller.SetVisible(false);
    }

    void Start()
    {
        // Keeps Update idle until a button press enables it.
        enabled = false;
    }

    public override void Init()
    {
        base.Init();

        _CreditsSctroller.SetVisible(false);
    }

    protected override void SetSelected(bool bSelected)
    {
        base.SetSelected(bSelected);
        _CreditsSctroller.Visible = bSelected;
    }

    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        _CreditsSctroller.SetVisible(bVisible);
    }

    public override void EvVirtualButtonPressed(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);

        if (eButton == EVirtualButton.Up)
        {
            m_fDeltaSpeedUp = _SpeedUp;
            enabled = true;
        }
        else if (eButton == EVirtualButton.Down)
        {
            m_fDeltaSpeedUp = -_SpeedUp;
            enabled = true;
        }
    }

    public override void EvVirtualButtonReleased(EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
    {
        base.EvVirtualButtonReleased(eButton, playerId, performAction);

        if (eButton == EVirtualButton.Up || eButton == EVirtualButton.Down)
        {
            m_fDeltaSpeedUp = 0;
            enabled = false;
        }
    }

    void Update()
    {
        // Unscaled time keeps the scroll moving even when the time scale is 0. With _SpeedUp 10
        // and a 0.02 s frame, Move receives 0.2.
        _CreditsSctroller.Move(m_fDeltaSpeedUp * Time.unscaledDeltaTime);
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
        // Axis values are scaled by 10 to act like a pixel drag. Converting the Vector2 to a
        // Vector3 leaves z at 0.
        Vector3 v = axes * 10;
        EvDragUpDown(v);
    }

    public override void EvDragUpDown(Vector3 vDelta)
    {
        // Example: an axis y of 1 becomes 10, which is 0.01 on a 1000-pixel screen. Multiplied by
        // a 0.02 s frame and _RemoteDrag 10, that gives Move(0.002).
        float fDelta = vDelta.y / TouchHeight;
        _CreditsSctroller.Move(fDelta * Time.unscaledDeltaTime * _RemoteDrag);
    }

    public override bool HasDragUpDown
    {
        get
        {
            return true;
        }
    }
}
