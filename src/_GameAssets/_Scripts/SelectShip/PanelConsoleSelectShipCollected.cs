/*
 * Info panel for collected ships. It fills in the name, positives and per-stage achievement icons
 * for the focused collected ship and fades in. Focusing an uncollected ship or the overview button
 * fades it out. When switching between two collected ships it fades out first, and
 * EvPanelEndHiding refills it from the newly stored ship and fades back in.
 */
using UnityEngine;

/// <summary>
/// Panel donde se muestra la información de las naves desbloquedas
/// </summary>
public class PanelConsoleSelectShipCollected : MonoBehaviour 
{
    [Header("Fader")]
    public DialogFadeInOut _FadeInOut;

    [Header("Text")]
    public TextMesh _Name;
    public TextMesh _ShipPositives;
    public TextMesh _ShipNegatives;

    [Header("Stage Icons")]
    [ArrayPrettyIndexerAttribute(1, "Stage")]
    public StageIconStates[] _StagesIcons;

    /// <summary>
    /// Ship whose data the panel shows. Null means the panel stays hidden once its fade-out ends.
    /// </summary>
    ButtonConsoleSelectShip m_pSelectedShip;

    [System.Serializable]
    public class StageIconStates
    {
        public GameObject _Unlocked;
        public GameObject _Locked;

        /// <summary>
        /// Write-only: true shows the unlocked object and hides the locked one, false does the
        /// reverse.
        /// </summary>
        public bool Completed
        {
            set
            {
                _Unlocked.SetActive(value);
                _Locked.SetActive(!value);
            }
        }
    } 

    void Awake()
    {
        ButtonConsoleSelectShip.EventButtonSelected += EvButtonSelectShipSelected;
        DialogConsoleSelectShip.EventShowed += EvDialogSelectShipShowed;
        ButtonConsoleSelectShipOverview.EventButtonSelected += EvButtonSelectShipOverview;
        _FadeInOut._EvEndHiding += EvPanelEndHiding;
    }

    void OnDestroy()
    {
        ButtonConsoleSelectShip.EventButtonSelected -= EvButtonSelectShipSelected;
        ButtonConsoleSelectShipOverview.EventButtonSelected -= EvButtonSelectShipOverview;
        DialogConsoleSelectShip.EventShowed -= EvDialogSelectShipShowed; 
    }

    void EvButtonSelectShipOverview(ButtonConsoleSelectShipOverview pButton)
    {
        m_pSelectedShip = null;
        _FadeInOut.Visible = false;
    }

    void EvButtonSelectShipSelected(ButtonConsoleSelectShip pButton)
    {
        if (pButton.IsCollected)
        {
            m_pSelectedShip = pButton;

            // If the panel is already showing another ship, it only fades out here.
            // EvPanelEndHiding then calls Init with the new m_pSelectedShip and fades back in.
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
        else
        {
            m_pSelectedShip = null;
            _FadeInOut.Visible = false;
        }
    }

    void EvDialogSelectShipShowed(DialogConsoleSelectShip pDialog)
    {
        // Every time the dialog opens, the panel is cleared and hidden, so no ship from an earlier
        // visit is shown.
        m_pSelectedShip = null;
        _FadeInOut.SetVisible(false);
    }

    void Init()
    {
        if (m_pSelectedShip != null)
        {
            _Name.text = m_pSelectedShip.ShipName;
            _ShipPositives.text = m_pSelectedShip.ShipPositives;
            for (int iStageIcon = 0; iStageIcon < _StagesIcons.Length; iStageIcon++)
            {
                // Stage icon index 0 reads key "AchSkins_" + _SkinID + "_1", so stage numbers are
                // 1-based. Only a stored 1 counts as completed; a missing key defaults to 0.
                _StagesIcons[iStageIcon].Completed = PlayerPrefsWrapper.GetInt("AchSkins_" + m_pSelectedShip._SkinID + "_" + (iStageIcon + 1), 0) == 1;
            }
        }
    }

    void EvPanelEndHiding()
    {
        if (m_pSelectedShip != null)
        {
            Init();
            _FadeInOut.Visible = true;
        }
    }
}
