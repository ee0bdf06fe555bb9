/*
 * Base menu button that adds a resizable bordered background and a focus marker to the dialog
 * component. Width is driven as a fraction: SetWidth lerps between _WidthFrom and _WidthTo and
 * writes the border's width, which rebuilds its vertices, while GetWidthPercent inverts that
 * mapping. Selection is forwarded to the focus marker; the enabled state is only stored here.
 */
using UnityEngine;
using Rewired;

public class MovingMenuButton : TDialogComponent
{
    [Header("Background Settings")]
    public float         _WidthFrom;
    public float         _WidthTo;
    public BorderedGUI   _BorderGUI;

    [Header("Focus Settings")]
    public FocusOnButton _Focus;

    /// <summary>
    /// Starts true, so buttons are enabled until told otherwise.
    /// </summary>
    private bool m_bIsEnabled = true;

    // - - - - - - -
    public override bool IsSelected
    {
        get
        {
            return base.IsSelected;
        }
        set
        {
            base.IsSelected = value;
            if (_Focus != null)
                _Focus.IsSelected = value;
        }
    }

    // - - - - - - -
    public override bool Enabled
    {
        get
        {
            return m_bIsEnabled;
        }
        set
        {
            m_bIsEnabled = value;
        }
    }// - - - - -

    // - - - - - - -
    public virtual void SetWidth(float fPercent)
    {
        // Example: from 100 to 200 at 0.25 gives 125; Mathf.Lerp clamps the fraction to 0..1.
        _BorderGUI.Szerokosc = Mathf.Lerp(_WidthFrom, _WidthTo, fPercent);
    }

    // - - - - - - -
    public virtual float GetWidth()
    {
        return _BorderGUI.Szerokosc;
    }

    // - - - - - - -
    public virtual float GetWidthPercent()
    {
        // Inverse of SetWidth: a width of 125 gives 0.25, and the result is not clamped.
        return (_BorderGUI.Szerokosc - _WidthFrom) / (_WidthTo - _WidthFrom);   
    }

    // - - - - - - -
    /// <summary>
    /// Drag up or down
    /// </summary>
    /// <param name="vDelta"></param>
    public virtual void EvDragUpDown(Vector3 vDelta)
    {
    }

    // - - - - - - -
    public virtual bool HasDragUpDown
    {
        // No up or down drag by default; subclasses override this together with EvDragUpDown.
        get { return false; }
    }
}
