/// <summary>
/// Se usa para mostrar en el panel de la izquierda informacion de el resumen de las naves a nivel global
/// </summary>
public class ButtonConsoleSelectShipOverview : ButtonConsoleSelectOption 
{
    static public event System.Action<ButtonConsoleSelectShipOverview> EventButtonSelected;
    static public event System.Action<ButtonConsoleSelectShipOverview> EventButtonUnselected;

    public override void Init()
    {
        base.Init();
    }

    protected override void SetSelected(bool bSelected)
    {
        // Raised before base.SetSelected changes IsSelected, and only on a selected-to-unselected
        // change. Repeated false calls raise nothing.
        if (IsSelected && !bSelected && EventButtonUnselected != null)
        {
            EventButtonUnselected(this);
        }

        base.SetSelected(bSelected);

        // Raised on every true call, including when the button was already selected.
        if (bSelected && EventButtonSelected != null)
        {
            EventButtonSelected(this);
        }
    }

    public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, UnityEngine.Camera> performAction)
    {
        base.EvVirtualButtonPressed(eButton, playerId, performAction);
    }   
}
