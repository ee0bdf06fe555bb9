/*
 * Maps the current frame of a sprite-sheet animation to one grid cell and keeps that cell's four
 * UV corners. MoveTexture overrides the base animation class's hook: each time it runs it copies
 * the renderer's sorting values and recomputes UVs only when the frame index has changed.
 * GenerateQuad builds a unit quad as plain arrays in a SimpleMesh that GetMesh returns. The quad
 * shares the m_UV array, so later UV updates show up in that mesh.
 */
using UnityEngine;

#pragma warning disable CS0109
public class ZALNORIA_QuadSpriteAnimations : ZALNORIA_SpriteAnimations
{
    public class SimpleMesh
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }

    public int sortingLayerID;
    public int sortingOrder;
    public Renderer m_GlowRenderer;

    private Vector2[] m_UV = new Vector2[4];
    private int m_nPrevFrame = -1;
    private SimpleMesh m_QuadMesh;
    private int[] m_Triangles;
    private Vector3[] m_Vertices;

    public Vector2[] UV
    {
        get { return m_UV; }
    }

    // Use this for initialization
    protected override void Start () 
	{
		base.Start();
	}

    private void OnDestroy()
    {
    }

    protected override void MoveTexture()
    {
        // Sorting values are read back from the Renderer on every call, so these public fields
        // mirror it rather than drive it.
        sortingLayerID = GetComponent<Renderer>().sortingLayerID;
        sortingOrder = GetComponent<Renderer>().sortingOrder;

	    // m_nPrevFrame starts at -1, so the first call always writes UVs.
	    if(_CurrentFrame != m_nPrevFrame)
	    {
            UpdateUV();
		    m_nPrevFrame = _CurrentFrame;
	    }
    }

    private void GenerateQuad()
    {
        if(m_QuadMesh == null)
        {
            m_QuadMesh = new SimpleMesh();
        }
        m_Triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        m_UV = new Vector2[4];
        m_Vertices = new Vector3[4];
        // One cell's share of the texture; with 4 columns each cell is 0.25 wide.
        _ScaleX = 1.0f / _FramesX;
        _ScaleY = 1.0f / _FramesY;
        UpdateUV();
        
        float fHSize = 0.5f;
        m_Vertices[0] = new Vector3(-fHSize, -fHSize, 0.0f);
        m_Vertices[1] = new Vector3(-fHSize, fHSize, 0.0f);
        m_Vertices[2] = new Vector3(fHSize, fHSize, 0.0f);
        m_Vertices[3] = new Vector3(fHSize, -fHSize, 0.0f);

        m_QuadMesh.vertices = m_Vertices;
        // The mesh keeps a reference to this array, and UpdateUV writes into it in place, so
        // GetMesh reflects later frames as long as m_UV is not reassigned.
        m_QuadMesh.uv = m_UV;
        m_QuadMesh.triangles = m_Triangles;
    }

    public SimpleMesh GetMesh()
    {
        return m_QuadMesh;
    }

    private void UpdateUV()
    {
        // The column is the frame modulo the column count; for example, frame 5 with 4 columns
        // gives column 1, so x = 0.25. The row comes from dividing by the column count and
        // wrapping by the row count.
        float x = (_CurrentFrame % _FramesX) * _ScaleX;
		float y = ((_CurrentFrame / _FramesX) % _FramesY) * _ScaleY;

		m_UV[0] = new Vector2(x + _ScaleX, y + _ScaleY);
		m_UV[1] = new Vector2(x, y + _ScaleY);
		m_UV[2] = new Vector2(x, y);
		m_UV[3] = new Vector2(x + _ScaleX, y);
    }
}
