using UnityEngine;

/// <summary>
/// Panel que muestra el resumen de las partes del skin por jugador, el porcentaje total de juego completado y el numero total de naves desbloqueadas
/// </summary>
public class PanelConsoleSelectShipOverview : MonoBehaviour 
{
    public DialogFadeInOut _FadeInOut;

    void Awake() 
    {
        ButtonConsoleSelectShipOverview.EventButtonSelected += EvButtonOverviewShipsSelected;
        DialogConsoleSelectShip.EventShowed += EvDialogSelectShipShowed;
        ButtonConsoleSelectShip.EventButtonSelected += EvButtonSelectShipCompleted;
    }

    void OnDestroy()
    {
        ButtonConsoleSelectShip.EventButtonSelected -= EvButtonSelectShipCompleted;
        ButtonConsoleSelectShipOverview.EventButtonSelected -= EvButtonOverviewShipsSelected;
        DialogConsoleSelectShip.EventShowed -= EvDialogSelectShipShowed;
    }

    void EvButtonSelectShipCompleted(ButtonConsoleSelectShip pButton)
    {
        // Any ship button selection hides the overview. Only the overview button shows it.
        _FadeInOut.Visible = false;
    }

    void EvButtonOverviewShipsSelected(ButtonConsoleSelectShipOverview pButton)
    {
        _FadeInOut.Visible = true;
    }

    void EvDialogSelectShipShowed(DialogConsoleSelectShip pDialog)
    {
        // Showing the dialog always starts with the overview hidden.
        _FadeInOut.SetVisible(false);
    }
}
