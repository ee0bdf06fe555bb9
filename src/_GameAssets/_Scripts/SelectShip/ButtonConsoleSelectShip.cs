/*
 * Drives one ship button in the console ship-select menu. Init loads the skin record from
 * SkinsManager by _SkinID. Collected ships are labelled with their name; uncollected ones show "?"
 * and a parts count out of 5. Selecting the button toggles the parts info for uncollected ships
 * and raises the static EventButtonSelected, which panels and showroom ships listen to. A gamepad
 * press on a collected skin that is not yet chosen makes it the main player's skin and raises
 * EventSkinSelected, which every instance hears so each one refreshes its own indicator. Init must
 * run before any property getter, because they read m_pData.
 */
using UnityEngine;

public class ButtonConsoleSelectShip : ButtonConsoleSelectOption
{
    [Header("Select Ship Settings")]
    public string _SkinID;

    /// <summary>
    /// Solo usada cuando no esta desbloqueada, indica el numeor de partes que tiene desbloqueadas
    /// </summary>
    public TextMesh _NumParts;

    public GameObject _SelectedSkinIndicator;
    public DialogMoveFromTo _PartsInfoMover;
    public AlignTextWithIcon _AlignIcon;

    [Header("Colors")]
    public SOColor _ColorNotZeroParts;

    /// <summary>
    /// Skin record loaded in Init, and null before it. The wrapper properties and SetSelected read
    /// it, so they depend on Init having run.
    /// </summary>
    Skin m_pData;

    /// <summary>
    /// Evento que se lanza cuando el boton se pone a seleccionado, util para comprobar que skin tiene el foco de nuevo,
    /// no cuando se manda un cambio el ButtonConsoleSelectShip._EvFocusChanged
    /// </summary>
    static public event System.Action<ButtonConsoleSelectShip> EventButtonSelected;

    static public event System.Action<ButtonConsoleSelectShip> EventSkinSelected;

    /// <summary>
    /// Si no tiene ninguna parte, no esta desbloqueada
    /// </summary>
    public bool IsCollected
    {
        get
        {
            return m_pData.IsCollected;
        }
    }

    public int NumCollectedParts
    {
        get
        {
            return m_pData.NumCollectedParts;
        }
    }

    public bool IsSelectedSkin
    {
        get
        {
            // Reads SkinsManager's current main-player skin on every call, so the result follows
            // later SelectSkin calls without caching.
            return TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer._SkinID == _SkinID;
        }
    }

    public string ShipName
    {
        get
        {
            return m_pData.ShipName;
        }
    }

    public string ShipPositives
    {
        get
        {
            return m_pData.ShipPositives;
        }
    }

    public string ShipNegatives
    {
        get
        {
            return m_pData.ShipNegatives;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The event is static, so every button instance subscribes and one press refreshes the
        // indicator on all of them. The matching removal in OnDestroy keeps the static event from
        // invoking handlers on destroyed buttons.
        EventSkinSelected += EvSkinSelected;
    }

    void OnDestroy()
    {
        EventSkinSelected -= EvSkinSelected;
    }

    void EvSkinSelected(ButtonConsoleSelectShip pButton)
    {
        _SelectedSkinIndicator.SetActive(IsSelectedSkin);
    }

    public override void Init()
    {
        m_pData = TSingleton<SkinsManager>.singleton.GetSkinByID(_SkinID);
        // Enabled follows the collection state and is assigned before base.Init runs.
        Enabled = m_pData.IsCollected;
        base.Init();

        _Name.text = m_pData.IsCollected ? m_pData.ShipName : "?";
        if (m_pData.IsCollected)
            _PartsInfoMover.gameObject.SetActive(false);
        else
        {
            // A zero count stays plain. Any other count is coloured with _ColorNotZeroParts: 3
            // parts gives a coloured "3" followed by "/5".
            if (m_pData.NumCollectedParts == 0)
                _NumParts.text = m_pData.NumCollectedParts.ToString() + "/5";
            else
            {
                var color = _ColorNotZeroParts._Color;
                _NumParts.text = IDUtils.UtilText.SetColor(color, m_pData.NumCollectedParts.ToString()) +
                "/5";
            }

            // Realigns the icon after _NumParts text has changed. This only happens in the
            // uncollected branch.
            _AlignIcon.Align();
        }
        _SelectedSkinIndicator.SetActive(IsSelectedSkin);
    }

    protected override void SetSelected(bool bSelected)
    {
        base.SetSelected(bSelected);
        // Collected ships had the parts mover deactivated in Init, so only uncollected ones toggle
        // it with selection.
        if (!m_pData.IsCollected)
        {
            _PartsInfoMover.Visible = bSelected;
        }
        // Raised only when the button gains selection, never on losing it.
        if (bSelected && EventButtonSelected != null)
        {
            EventButtonSelected(this);
        }
    }

    public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1 )
    {
        base.EvGamePadBtnDown(performAction, playerId);
        // Pressing an uncollected ship or the already chosen skin changes nothing beyond the base
        // handling. SelectSkin runs before the event, so listeners reading SkinsManager see the
        // new skin.
        if (IsCollected && !IsSelectedSkin)
        {
            TSingleton<SkinsManager>.singleton.SelectSkin(m_pData._SkinNumber, true, false);
            if (EventSkinSelected != null)
            {
                EventSkinSelected(this);
            }
        }
    }
}
