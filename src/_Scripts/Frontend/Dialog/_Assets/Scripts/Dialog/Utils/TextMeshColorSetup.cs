/*
 * Applies an SOColor asset's color to a TextMesh on Awake, keeping the text's alpha. It falls back
 * to the TextMesh on the same object and warns when either value is missing.
 */
using UnityEngine;

public class TextMeshColorSetup : MonoBehaviour 
{
	public TextMesh _TextMesh;
	public SOColor _Color;
	
	// Use this for initialization
	void Awake () 
	{
		if(_TextMesh == null)
		{
			_TextMesh	=	GetComponent<TextMesh>();
		}
		
		if(_TextMesh != null && _Color != null)
		{
			_TextMesh.SetColorKeepAlpha(_Color._Color);
		}
		else
		{
			Debug.LogWarning("Object " + name + " -> TextMeshColorSetup: Missing Values!");
		}
	}

}
