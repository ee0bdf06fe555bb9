/*
 * Asset holding a colour and its description, created from the Settings/Color menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Color", fileName = "Color")]
public class SOColor : ScriptableObject
{
	public Color _Color = Color.white;
	public string _Description = string.Empty;
}
