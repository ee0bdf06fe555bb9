/*
 * Asset pairing an SOColor with an array of materials, created from the Settings/ColorToMaterials
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/ColorToMaterials", fileName = "ColorToMaterials")]
public class SOColorToMaterials: ScriptableObject
{
	public SOColor _Color;
	public Material[] _ConnectedMaterials;
}
