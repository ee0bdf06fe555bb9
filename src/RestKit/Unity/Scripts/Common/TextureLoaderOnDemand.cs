using UnityEngine;

// Puts a texture from Resources on its renderer only while the object is enabled; ManagerTexturesOnDemand shares
// the texture between the loaders of the same path and unloads it when the last one lets it go.
public class TextureLoaderOnDemand : MonoBehaviour
{
	public string _TexturePath;			// path under Resources
	public Renderer _Renderer;			// this object's renderer if empty

	public string TexturePath
	{
		get { return _TexturePath; }
	}

	private void OnEnable()
	{
		Texture2D texture = ManagerTexturesOnDemand.Load(this);
		Renderer coRenderer = GetRenderer();
		if (coRenderer != null && texture != null)
		{
			coRenderer.material.mainTexture = texture;
		}
	}

	private void OnDisable()
	{
		Renderer coRenderer = GetRenderer();
		if (coRenderer != null)
		{
			coRenderer.material.mainTexture = null;
		}
		ManagerTexturesOnDemand.Unload(this);
	}

	private Renderer GetRenderer()
	{
		return _Renderer != null ? _Renderer : GetComponent<Renderer>();
	}
}
