/*
 * Radar search button whose price and success probability come from RadarController price changes.
 * It stays enabled only while the player owns enough collected stars. Selection, presses and
 * presses made while unaffordable are each raised as static events. Up-down drags and gamepad axes
 * are forwarded through EventRemoteDrag as fractions of the screen height. After a price change,
 * or when a failed search message ends, it re-evaluates Enabled and reapplies its current
 * selection.
 */
using System;
using UnityEngine;

public class ButtonConsoleRadarSearch : ButtonConsoleSelectOption
{
    int m_nSearchPrice;
    float m_fSearchProbability;

    public static event System.Action<ButtonConsoleRadarSearch> EventButtonSelected;
    public static event System.Action<ButtonConsoleRadarSearch> EventButtonUnselected;
    public static event System.Action<ButtonConsoleRadarSearch> EventButtonPressed;
    public static event System.Action<ButtonConsoleRadarSearch> EventButtonPressedButCantBuy;
    public static event System.Action<float> EventRemoteDrag;

    public int SearchPrice { get { return m_nSearchPrice; } }
    public float SearchProbability { get { return m_fSearchProbability; } }
    /// <summary>
    /// The search is affordable when the price does not exceed the stars. For example, price 5 with
    /// 5 stars can search, but with 4 stars it cannot.
    /// </summary>
    public bool CanSearch { get { return m_nSearchPrice <= SaveGame.CurrentNumCollectedStars; } }

    protected override void Awake()
    {
        base.Awake();

        DialogConsoleBestiary.EventBackFromRadarOptionsPressed += EvBackFromRadarOptionsPressed;
        RadarController.EventScanPriceChanged += EvSliderSearchCostChanged;
        DlgRadarMsgSearchingFailed.EventEndShowing += EvSearchingCompleted;
    }

    void OnDestroy()
    {
        DialogConsoleBestiary.EventBackFromRadarOptionsPressed -= EvBackFromRadarOptionsPressed;
        RadarController.EventScanPriceChanged -= EvSliderSearchCostChanged;
        DlgRadarMsgSearchingFailed.EventEndShowing -= EvSearchingCompleted;
    }

    protected override void SetSelected(bool bSelected)
    {
        if (!bSelected && IsSelected)
        {
            if (EventButtonUnselected != null)
            {
                EventButtonUnselected(this);
            }
        }

        base.SetSelected(bSelected);

        if (bSelected)
        {
            if (EventButtonSelected != null)
            {
                EventButtonSelected(this);
            }
        }

    }

    public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
    {
        base.EvGamePadBtnDown(performAction, playerId);

        // The base handler runs first. Enabled then decides whether a real press or a can't-buy
        // press is announced.
        if (Enabled)
        {
            if(EventButtonPressed != null)
            {
                EventButtonPressed(this);
            }
        }
        else
        {
            if (EventButtonPressedButCantBuy != null)
            {
                EventButtonPressedButCantBuy(this);
            }
        }
    }

    void EvBackFromRadarOptionsPressed(DialogConsoleBestiary pDialog)
    {
        // Backing out of the radar options hides this button's focus marker if the button held
        // focus.
        if (IsSelected)
        {
            _Focus.GetComponent<FocusOnButton>().SetVisible(false);
        }
    }

    void EvSliderSearchCostChanged(RadarController pRadarController)
    {
        m_nSearchPrice = pRadarController._ScanPrice;
        m_fSearchProbability = pRadarController._ScanProbability;

        // Reapplying the current selection refreshes the button after Enabled changes. When the
        // button is selected, this also raises EventButtonSelected again with the new price.
        Enabled = CanSearch;
        SetSelected(IsSelected);
    }

    void EvSearchingCompleted()
    {
        Enabled = CanSearch;
        SetSelected(IsSelected);
    }

    float TouchHeight
    {
        get { return Screen.height; }
    }

    public override void EvAxesUpdated(Vector2 axes, bool moved, int playerId)
    {
        // Axes are scaled by 10 to act like a touch drag. For example, axis y 0.5 becomes 5, and
        // on a 1000-pixel-high screen EventRemoteDrag receives 0.005.
        Vector3 touchDelta = axes * 10f;
        EvDragUpDown(touchDelta);
    }

    public override void EvDragUpDown(Vector3 vDelta)
    {
        if (EventRemoteDrag != null)
        {
            // Dividing by the screen height gives the same drag fraction at any resolution.
            EventRemoteDrag(vDelta.y / TouchHeight);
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
