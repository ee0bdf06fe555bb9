using UnityEngine;

// script that allows us to change a camera's transparency sorting mode easily through the unity editor
public class CameraSorting : MonoBehaviour
{	
	public TransparencySortMode SortMode;
	
	public Texture2D TestTexture;
	public Shader OverDrawShader;
			
	void Awake()
	{
		// Applied once. Changing SortMode later at runtime has no effect.
		GetComponent<Camera>().transparencySortMode = SortMode;
	}
}
