/*
 * Asset holding ten colors for a power-up purchase button. There is a selected and a not-selected
 * color for each of five states: available, unavailable, can equip, can't equip and max. All
 * default to black.
 */
using UnityEngine;

public class BtnBuyPowerUpStateColors : ScriptableObject {

    public Color _ColorAvailableNotSelected = Color.black;
    public Color _ColorAvailableSelected = Color.black;
    public Color _ColorUnavailableNotSelected = Color.black;
    public Color _ColorUnavailableSelected = Color.black;
    public Color _ColorCanEquipNotSelected = Color.black;
    public Color _ColorCanEquipSelected = Color.black;
    public Color _ColorCantEquipNotSelected = Color.black;
    public Color _ColorCantEquipSelected = Color.black;
    public Color _ColorMaxNotSelected = Color.black;
    public Color _ColorMaxSelected = Color.black;
}
