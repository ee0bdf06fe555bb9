/*
 * Feeds a texture and a UV offset to a renderer through a MaterialPropertyBlock, so each object
 * gets its own values without a material copy; ExecuteInEditMode and OnValidate keep the block
 * applied while editing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FriendBoxRenderer : MonoBehaviour {

	public Vector2 UVoffset = new Vector2 ();
	
	public Texture2D _Texture;
	
	private Renderer myRenderer;
	
	MaterialPropertyBlock m_PropertyBlock;
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	void Init()
	{
		myRenderer = GetComponent<Renderer>();
		m_PropertyBlock = new MaterialPropertyBlock();
		
		m_PropertyBlock.SetVector("UVOffset", UVoffset);
		m_PropertyBlock.SetTexture("_MainTex", _Texture);
	}

	public void SetTexture(Texture2D tex)
	{
		_Texture = tex;
		
		// SetTexture may run before Start, so the block and renderer are set up on demand.
		if (m_PropertyBlock == null)
		{
			Init();
		}
		
		m_PropertyBlock.SetTexture("_MainTex", _Texture);
		myRenderer.SetPropertyBlock(m_PropertyBlock);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnValidate()
	{
		myRenderer = GetComponentInChildren<Renderer>();
		if (m_PropertyBlock == null)
			m_PropertyBlock = new MaterialPropertyBlock();

		m_PropertyBlock.SetVector("UVOffset", UVoffset);
		m_PropertyBlock.SetTexture("_MainTex", _Texture);
		myRenderer.SetPropertyBlock(m_PropertyBlock);
	}
}
