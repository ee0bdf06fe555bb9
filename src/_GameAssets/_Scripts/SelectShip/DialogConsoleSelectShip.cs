/*
 * Controls the console ship-select dialog. On the first Start or ShowDialog it initialises every
 * option button once, adds them to the button scroller and focuses it. It scrolls the ship
 * showroom to whichever ship raises EventGotFocus. It hides the showroom while the overview button
 * is selected and restores it afterwards. ESC moves focus back to the first button, or, when the
 * overview button is selected, fades the screen. When that fade ends the dialog hides and raises
 * EventEndFadingToMainMenu.
 */
using UnityEngine;

public class DialogConsoleSelectShip : TDialog 
{
    [Header("Scrolls")]
    public TButtonsMover _ScrollButtons;
    public StagesMover _ScrollShips;

    [Header("Buttons")]
    [ArrayPrettyIndexerAttribute(1, "Button")]
    public ButtonConsoleSelectOption[] _Buttons;

    /// <summary>
    /// Se usa para saber si se har saleccionado el boton de salida para aplicar una logica que no ponga
    /// en movimiento las naves en el cambio de dialogos entre ellas
    /// </summary>
    bool m_bOverviewSelected;

    /// <summary>
    /// Local x that _ScrollShips._Root is snapped to when the overview button loses selection while
    /// ships are hidden.
    /// </summary>
    public float _ScrollShipsInitPosXBackFromOverview = 40;

    static public event System.Action<DialogConsoleSelectShip> EventShowed;

    static public event System.Action<DialogConsoleSelectShip> EventEndFadingToMainMenu;

    public override void Awake()
    {
        base.Awake();

        ShowroomShipController.EventGotFocus += EvShipGotFocus;
        ButtonConsoleSelectShipOverview.EventButtonSelected += EvButtonOverviewSelected;
        ButtonConsoleSelectShipOverview.EventButtonUnselected += EvButtonOverviewUnselected;
    }

    public override void OnDestroy()
    {
        ShowroomShipController.EventGotFocus -= EvShipGotFocus;
        // The FadeScreen handler is only added on ESC, but removing a handler that was never added
        // is a no-op for C# events, so this line is harmless either way.
        FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
        ButtonConsoleSelectShipOverview.EventButtonSelected -= EvButtonOverviewSelected;
        ButtonConsoleSelectShipOverview.EventButtonUnselected -= EvButtonOverviewUnselected;

        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        InitStart();
    }

    bool m_bInitStartPerformed;
    void InitStart()
    {
        // Start and ShowDialog both call this, in either order. The flag keeps buttons from being
        // initialised and added to _ScrollButtons twice.
        if (m_bInitStartPerformed)
        {
            return;
        }
        _ScrollButtons.Init();
        for (int iBtn = 0; iBtn < _Buttons.Length; iBtn++)
        {
            _Buttons[iBtn].Init();
            _ScrollButtons.AddButton(_Buttons[iBtn].transform, -1);
        }

        SetFocusOnComponent(_ScrollButtons);
        m_bInitStartPerformed = true;
    }

    public override void ShowDialog()
    {
        InitStart();

        base.ShowDialog();

        if (EventShowed != null)
        {
            EventShowed(this);
        }

        // Focus returns to the first button on every show, so _Buttons must contain at least one
        // element.
        _ScrollButtons.SetFocus(_Buttons[0].name);
        _ScrollShips.SetVisible(false);
    }

    public override void EvKeyESCPressed()
    {
        base.EvKeyESCPressed();
        if (m_bOverviewSelected)
        {
            // Removing before adding keeps exactly one subscription, even if ESC is pressed again
            // while the fade is still running.
            FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
            FadeScreen.EventEndShowing += EvEndFadingToDialogMainMenu;
            TSingleton<FadeScreen>.singleton.Visible = true;

            // Clears the value ShowroomShipController compares with each skin number to decide
            // whether to show its just-unlocked effect.
            PlayerPrefsWrapper.SetInt("NewSkinUnlocked", 0);
        }
        else
        {
            _ScrollButtons.SetFocus(_Buttons[0].name);
        }
    }

    void EvEndFadingToDialogMainMenu()
    {
        // One-shot handler: it unsubscribes itself so a later, unrelated fade does not hide this
        // dialog again.
        FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
        HideDialog();

        if (EventEndFadingToMainMenu != null)
        {
            EventEndFadingToMainMenu(this);
        }
    }

    void EvShipGotFocus(ShowroomShipController pShip)
    {
        if (pShip.FocusTransform != null)
        {
            _ScrollShips.MoveTo(pShip.FocusTransform.localPosition);
        }
    }

    void EvButtonOverviewSelected(ButtonConsoleSelectShipOverview pButton)
    {
        _ScrollShips.Visible = false;
        m_bOverviewSelected = true;
    }

    void EvButtonOverviewUnselected(ButtonConsoleSelectShipOverview pButton)
    {
        // The root is snapped only when ships were hidden by the overview, so a visible showroom
        // keeps its current scroll position.
        if (!_ScrollShips.Visible)
        {
            var aux = _ScrollShips._Root.localPosition;
            aux.x = _ScrollShipsInitPosXBackFromOverview;
            _ScrollShips._Root.localPosition = aux;
        }

        _ScrollShips.Visible = true;
        m_bOverviewSelected = false;
    }
}
