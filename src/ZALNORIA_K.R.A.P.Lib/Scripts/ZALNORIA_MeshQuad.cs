/*
 * Builds a single four-vertex quad mesh at runtime and assigns it to the MeshFilter. _Axis picks
 * the two world directions the quad spans, and _Anchor shifts the quad so the chosen corner or
 * edge sits at the local origin. _UVs selects the texture region for the first UV set, while uv2
 * always covers 0 to 1. GenerateQuad runs from Start and from the context menu, reusing one Mesh
 * that OnDestroy destroys.
 */
using UnityEngine;

#pragma warning disable CS0109
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ZALNORIA_MeshQuad : MonoBehaviour
{
    public Vector2 _QuadSize = new Vector2(1.0f, 1.0f);
	public Rect _UVs = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    public ZALNORIA_Enums.EWorldAxes _Axis;
    public ZALNORIA_Enums.EMeshAnchor _Anchor;
    public bool _AssignVertexColors = false;
    public Color _VertexColor = Color.white;

    private Vector3 m_vHorizontal;
    private Vector3 m_vVertical;
    private Vector2 m_vAnchorOffset;
    private Mesh m_Mesh = null;

	private void Start () 
    {
        GenerateQuad();
	}
	
    [ContextMenu("Generate Quad")]
    public void GenerateQuad()
    {
        // Picks the width and height directions; for example, Z_MINUS spans right and up, so the
        // quad lies in the XY plane.
        switch(_Axis)
        {
            case ZALNORIA_Enums.EWorldAxes.X_PLUS:
                m_vHorizontal = Vector3.forward; 
                m_vVertical = Vector3.up;
                break;
            case ZALNORIA_Enums.EWorldAxes.X_MINUS:
                m_vHorizontal = Vector3.back;
                m_vVertical = Vector3.up;
                break;
            case ZALNORIA_Enums.EWorldAxes.Y_PLUS:
                m_vHorizontal = Vector3.right;
                m_vVertical = Vector3.forward;
                break;
            case ZALNORIA_Enums.EWorldAxes.Y_MINUS:
                m_vHorizontal = Vector3.right;
                m_vVertical = Vector3.back;
                break;
            case ZALNORIA_Enums.EWorldAxes.Z_PLUS:
                m_vHorizontal = Vector3.left;
                m_vVertical = Vector3.up;
                break;
            case ZALNORIA_Enums.EWorldAxes.Z_MINUS:
                m_vHorizontal = Vector3.right;
                m_vVertical = Vector3.up;
                break;
            // Any other axis value returns early and leaves the current mesh unchanged.
            default:
                return;
        }
        // The offset moves the centred quad so the anchor lands on the origin; for example, size
        // (2, 1) with BOTTOM_LEFT gives an offset of (1, 0.5), putting the corners at (0, 0) and
        // (2, 1).
        m_vAnchorOffset = Vector2.zero;
        if (_Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_MIDDLE ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT)
            m_vAnchorOffset.y = _QuadSize.y / 2.0f;
        if (_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_MIDDLE ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT)
            m_vAnchorOffset.y = -_QuadSize.y / 2.0f;
        if (_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_LEFT ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT)
            m_vAnchorOffset.x = _QuadSize.x / 2.0f;
        if(_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_RIGHT ||
            _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT)
            m_vAnchorOffset.x = -_QuadSize.x / 2.0f;
        Vector3[] vertices = new Vector3[4];
        Vector2[] uvs = new Vector2[4];
        Vector2[] uv2s = new Vector2[4];
        // Vertex order is top-left, top-right, bottom-left, bottom-right along the horizontal and
        // vertical directions; the UV arrays follow the same order.
        vertices[0] = m_vHorizontal * (-_QuadSize.x / 2.0f + m_vAnchorOffset.x) + m_vVertical * (_QuadSize.y / 2.0f + m_vAnchorOffset.y);
        vertices[1] = m_vHorizontal * ( _QuadSize.x / 2.0f + m_vAnchorOffset.x) + m_vVertical * (_QuadSize.y / 2.0f + m_vAnchorOffset.y);
        vertices[2] = m_vHorizontal * (-_QuadSize.x / 2.0f + m_vAnchorOffset.x) + m_vVertical * (-_QuadSize.y / 2.0f + m_vAnchorOffset.y);
        vertices[3] = m_vHorizontal * ( _QuadSize.x / 2.0f + m_vAnchorOffset.x) + m_vVertical * (-_QuadSize.y / 2.0f + m_vAnchorOffset.y);
        uvs[0] = new Vector2(_UVs.x, _UVs.y + _UVs.height);
        uvs[1] = new Vector2(_UVs.x + _UVs.width, _UVs.y + _UVs.height);
        uvs[2] = new Vector2(_UVs.x, _UVs.y);
        uvs[3] = new Vector2(_UVs.x + _UVs.width, _UVs.y);
        uv2s[0] = new Vector2(0.0f, 1.0f);
        uv2s[1] = new Vector2(1.0f, 1.0f);
        uv2s[2] = new Vector2(0.0f, 0.0f);
        uv2s[3] = new Vector2(1.0f, 0.0f);

        // Two triangles (0, 1, 2 and 1, 3, 2) share the 1 to 2 diagonal.
        int[] triangles = new int[] { 0, 1, 2, 1, 3, 2 };

        // Unity's null check also treats a destroyed Mesh as missing, so repeated calls reuse one
        // live Mesh.
        if(!m_Mesh)
        {
            m_Mesh = new Mesh();
        }
        // Vertices are set before colors and triangles because Unity checks their sizes and
        // indices against the vertex count.
        m_Mesh.vertices = vertices;
        if (_AssignVertexColors)
        {
            Color[] colors = new Color[vertices.Length];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = _VertexColor;
            m_Mesh.colors = colors;
        }
        m_Mesh.uv = uvs;
        m_Mesh.uv2 = uv2s;
        m_Mesh.triangles = triangles;
        // Normals come from the triangle winding, so they face along the cross product of the
        // chosen axes.
        m_Mesh.RecalculateNormals();
        m_Mesh.RecalculateBounds();
        m_Mesh.name = "ZALNORIA_QuadMesh";
        GetComponent<MeshFilter>().mesh = m_Mesh;
    } 

    private void OnDestroy()
    {
        // A Mesh created with new Mesh() is not freed with its GameObject, so it is destroyed
        // here.
        Destroy(m_Mesh);
    }
}
