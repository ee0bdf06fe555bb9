/*
 * Gives every listed renderer one shared copy of _Material. Each frame, _Value is written into the
 * named float property of that copy, so animating _Value drives the shader. The source material
 * asset is left unchanged.
 */
using UnityEngine;

public class ShaderFloatChange : MonoBehaviour
{
	public float _Value;
	public string _PropertyName;
	public Renderer[] _Renderers;
	public Material _Material;

	private Material m_MaterialCopy;

	private void Start()
	{
		m_MaterialCopy = Instantiate<Material>(_Material);

		foreach(Renderer rend in _Renderers)
		{
			rend.material = m_MaterialCopy;
		}
	}

	private void Update()
	{
		m_MaterialCopy.SetFloat(_PropertyName, _Value);
	}

	[ContextMenu ( "GetRenderersInChildren" )]
	private void GetRenderers()
    {
		_Renderers = GetComponentsInChildren<Renderer>();
    }
}
