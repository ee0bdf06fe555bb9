/*
 * Panel for uncollected ships. It shows the focused ship's collected-parts count out of 5 and
 * offsets a progress ring texture to match. It follows the same fade-out-then-refill pattern as
 * the collected panel, but with the opposite condition on IsCollected.
 */
using UnityEngine;

/// <summary>
/// Se muestra cuando el boton isn nave es una nave bloqueada
/// </summary>
public class PanelConsoleSelectShipLocked : MonoBehaviour 
{
    public DialogFadeInOut _FadeInOut;
    public TextMesh _NumParts;
    public Renderer _ProgressRing;

    [Header("Colors")]
    public SOColor _ColorNotZeroParts;

    /// <summary>
    /// Uncollected ship being shown. Null keeps the panel hidden after a fade-out ends.
    /// </summary>
    ButtonConsoleSelectShip m_pSelectedShip;

    void Awake()
    {
        ButtonConsoleSelectShip.EventButtonSelected += EvButtonSelectShipSelected;
        DialogConsoleSelectShip.EventShowed += EvDialogSelectShipShowed;
        _FadeInOut._EvEndHiding += EvPanelEndHiding;
    }

    void OnDestroy()
    {
        ButtonConsoleSelectShip.EventButtonSelected -= EvButtonSelectShipSelected;
        DialogConsoleSelectShip.EventShowed -= EvDialogSelectShipShowed;
    }

    void EvButtonSelectShipSelected(ButtonConsoleSelectShip pButton)
    {
        if (pButton.IsCollected)
        {
            m_pSelectedShip = null;
            _FadeInOut.Visible = false;
        }
        else
        {
            m_pSelectedShip = pButton;
            // While visible, a new uncollected ship only triggers a fade-out. EvPanelEndHiding
            // refills and shows it once hiding ends.
            if (!_FadeInOut.Visible)
            {
                Init();
                _FadeInOut.Visible = true;
            }
            else
            {
                _FadeInOut.Visible = false;
            }
        }
    }

    void EvDialogSelectShipShowed(DialogConsoleSelectShip pDialog)
    {
        m_pSelectedShip = null;
        _FadeInOut.SetVisible(false);
    }

    void Init()
    {
        if (m_pSelectedShip != null)
        {
            if (m_pSelectedShip.NumCollectedParts == 0)
                _NumParts.text = m_pSelectedShip.NumCollectedParts.ToString() + "/5";
            else
            {
                var color = _ColorNotZeroParts._Color;
                _NumParts.text = IDUtils.UtilText.SetColor(color, m_pSelectedShip.NumCollectedParts.ToString()) +
                "/5";
            }
            // Horizontal texture offset is -0.5 + 0.2 per part: 0 parts gives -0.5, 3 gives about
            // 0.1, and 5 gives 0.5.
            _ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + 0.2f * m_pSelectedShip.NumCollectedParts, 0));
        }
    }

    void EvPanelEndHiding()
    {
        // Clicks to a collected ship null the field first, so the panel stays hidden instead of
        // reopening.
        if (m_pSelectedShip != null)
        {
            Init();
            _FadeInOut.Visible = true;
        }
    }
}
