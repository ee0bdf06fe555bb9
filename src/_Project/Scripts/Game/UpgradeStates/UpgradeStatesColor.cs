using UnityEngine;

/// <summary>
/// Color assets for each upgrade state, each in a selected and a not selected variant.
/// </summary>
public class UpgradeStatesColor : MonoBehaviour 
{
	public SOColor _ColorAvailableNotSelected;	// Mejora disponible no seleccionada
	public SOColor _ColorAvailableSelected;	// Mejora disponible seleccionada
	
	public SOColor _ColorUnavailableNotSelected; // Mejora no disponible, no se puede equipar y no está seleccionada
	public SOColor _ColorUnavailableSelected; // Mejora no disponible, no se puede equipar y seleccionada
	
	public SOColor _ColorCanEquipNotSelected; // Mejora disponible pero sin equipar, no marked ni seleccionada
	public SOColor _ColorCanEquipSelected; // Mejora disponible pero sin equipar, no marked pero seleccionada
	
	public SOColor _ColorCantEquipNotSelected; // Mejora disponible pero no se puede equipar, no marked ni seleccionada
	public SOColor _ColorCantEquipSelected; // Mejora disponible pero no se puede equipar, no marked pero seleccionada
	
	public SOColor _ColorMaxNotSelected;
	public SOColor _ColorMaxSelected;

}
