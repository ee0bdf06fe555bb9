/*
 * Base for pause-menu panels that lets only one panel be shown at a time. The panel events are
 * static, so every instance hears every other panel start showing or finish hiding, and each
 * records the showing panel in m_pSelectedPanel. When any panel finishes hiding, each panel
 * retries Show, which succeeds only for a selected panel while none is showing. Opening the pause
 * dialog resets every panel to unselected and hidden.
 */
using UnityEngine;
using System;

public class PanelPauseMenu : MonoBehaviour
{
    // Events
    public static event Action<PanelPauseMenu> EventPanelEndHiding;
    public static event Action<PanelPauseMenu> EventPanelStartShowing;

    // Public Variables
    public DialogFadeInOut _Fader;

    // Private Variables
    private Boolean m_bIsSelected = false;

    // Protected Variables
    protected PanelPauseMenu m_pSelectedPanel;

    public Boolean Visible
    {
        get { return _Fader.Visible; }
        set { _Fader.Visible = value; }
    }

    public Boolean IsSelected
    {
        get { return m_bIsSelected; }
        set { m_bIsSelected = value; }
    }

    protected virtual void Awake()
    {
        DialogConsolePauseMenu.EventDialogShowed += EvDialogPauseMenuShowed;
        EventPanelEndHiding += EvPanelPauseMenuEndHiding;
        EventPanelStartShowing += EvPanelPauseMenuStartShowing;
    }

    protected virtual void OnDestroy()
    {
        DialogConsolePauseMenu.EventDialogShowed -= EvDialogPauseMenuShowed;
        EventPanelEndHiding -= EvPanelPauseMenuEndHiding;
        EventPanelStartShowing -= EvPanelPauseMenuStartShowing;
    }

    protected virtual void EvDialogPauseMenuShowed(DialogConsolePauseMenu pDialog)
    {
        // Removing before adding keeps exactly one subscription on the fader, however often the
        // dialog is shown.
        _Fader._EvEndHiding -= EvPanelEndHiding;
        m_pSelectedPanel = null; 
        IsSelected = false;
        _Fader.SetVisible(false);
        _Fader._EvEndHiding += EvPanelEndHiding;
    }

    void EvPanelEndHiding()
    {
        if (EventPanelEndHiding != null)
            EventPanelEndHiding(this);
    }

    protected void EvPanelPauseMenuEndHiding(PanelPauseMenu pPanel)
    {
        // Clears the record only if the panel that hid was the one showing, then lets this panel
        // try to show.
        if (m_pSelectedPanel == pPanel)
            m_pSelectedPanel = null;

        Show();
    }

    /// <summary>
    /// Every panel stores the announced panel, so all instances agree on which one is showing.
    /// </summary>
    protected void EvPanelPauseMenuStartShowing(PanelPauseMenu pPanel)
    {
        m_pSelectedPanel = pPanel;
    }

    /// <summary>
    /// Raising EventPanelStartShowing makes every panel, this one included, record this panel as
    /// showing, which blocks the others until it hides.
    /// </summary>
    protected virtual void Show()
    {
        if (m_pSelectedPanel == null && IsSelected)
        {
            Visible = true;
            if (EventPanelStartShowing != null)
                EventPanelStartShowing(this);
        }
    }

    /// <summary>
    /// Clearing the selection stops this panel from reshowing when another panel finishes hiding.
    /// </summary>
    protected virtual void Hide()
    {
        IsSelected = false;

        if (Visible)
            Visible = false;
    }
}
