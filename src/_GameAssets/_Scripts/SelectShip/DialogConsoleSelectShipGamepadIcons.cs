/*
 * Shows the select icon only while the focused ship button is collected and not already the chosen
 * skin, and hides it when the overview button is selected. Each change re-runs alignment so the
 * remaining gamepad icons close up. All input comes from static events on the ship and overview
 * buttons.
 */
using UnityEngine;

/// <summary>
/// Muestra los botones de aceptar y seleccionar en las naves solo si son coleccionables
/// </summary>
public class DialogConsoleSelectShipGamepadIcons : MonoBehaviour
{
    public GameObject _IconSelect;

    void Awake()
    {
        ButtonConsoleSelectShip.EventButtonSelected += EvButtonSelectShipCompleted;
        ButtonConsoleSelectShip.EventSkinSelected += EvButtonSelectShipSkinSelected;
        ButtonConsoleSelectShipOverview.EventButtonSelected += EvButtonOverviewSelected;
    }

    void OnDestroy()
    {
        ButtonConsoleSelectShip.EventButtonSelected -= EvButtonSelectShipCompleted;
        ButtonConsoleSelectShip.EventSkinSelected -= EvButtonSelectShipSkinSelected;
        ButtonConsoleSelectShipOverview.EventButtonSelected -= EvButtonOverviewSelected;
    }

    void EvButtonSelectShipCompleted(ButtonConsoleSelectShip pButton)
    {
        _IconSelect.SetActive(pButton.IsCollected && !pButton.IsSelectedSkin);
        AlignIcons();
    }

    void EvButtonSelectShipSkinSelected(ButtonConsoleSelectShip pButton)
    {
        _IconSelect.SetActive(pButton.IsCollected && !pButton.IsSelectedSkin);
        AlignIcons();
    }

    void EvButtonOverviewSelected(ButtonConsoleSelectShipOverview pButton)
    {
        _IconSelect.SetActive(false);
        AlignIcons();
    }

    void AlignIcons()
    {
        // AlignConsoleButtons is optional and fetched on each call; without it the icon toggles
        // but nothing is realigned.
        AlignConsoleButtons align = GetComponent<AlignConsoleButtons>();
        if (align != null)
        {
            align.Align();
        }
    }
}
