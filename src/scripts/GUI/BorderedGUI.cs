using UnityEngine;

/// <summary>
/// Prosty graficzny element GUI, skala jest sta³a, nie wp³ywa na to zmiana szerokoœci ekranu.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Scripts/GUI/BorderedGUI")]
public class BorderedGUI : MonoBehaviour
{
    // - - - - - -

    /// <summary>
    /// The border size.
    /// </summary>
    public Vector2  _BorderSize;
    public Vector2  _BorderSizeUV;
    public Vector2  _UvStart      = new Vector2();
    public Vector2  _UvSize       = new Vector2();

    /// <summary>
    /// Wymiary obiektu.
    /// </summary>
    [HideInInspector]
    public Vector2 Pozycja = new Vector2();
    /// <summary>
    /// Szerokosc writes Wymiary.x and rebuilds the vertices at once. It needs Build to have run,
    /// since UpdateSize writes into newVertices and mesh.
    /// </summary>
    public Vector2 Wymiary = new Vector2();
    public float Szerokosc { get { return Wymiary.x; } set { Wymiary.x = value; UpdateSize(); } }
    public enum eZaczepienie { LewyGorny, PrawyGorny, LewyDolny, PrawyDolny, Center }
    public eZaczepienie Zaczepienie;

    // - - - - - - -

    protected Vector3[] newVertices;
    protected Vector3[] newNormals;
    protected int[] newTriangles;
    protected Vector2[] newUVs;
    protected Mesh mesh;
    protected float org_pos;
    protected MeshFilter m_COMeshFilter;     // - - - - - - -

    /// <summary>
    /// Build must finish before any size or UV setter is used.
    /// </summary>
    void Awake()
    {
        m_COMeshFilter = GetComponent<MeshFilter>();
        Build();
    }

    // - - - - - - -
    public virtual void Build()
    {
        // We define 16 vertices
        newVertices = new Vector3[16];

        // We need to also create normals otherwise the lighting wouldn't work
        newNormals = new Vector3[16];

        // We leave the second parameter empty because we'll create the UV Map 
        // based on the area of the plane that are supposed to be visible.
        newUVs = new Vector2[16];

        // The triangles array defines how Unity can make proper faces out of the vertices
        // We can define triangles by thinking of creating 2 trinangles - 3 points each - to
        // create a square filled face.
        newTriangles = new int[54];

        int currentTriangle = 0;
        // The 4x4 vertex grid uses a row stride of 4. Each pass covers one row band of three
        // quads, two triangles each. For I = 0 the quads are (0,1,4,5), (1,2,5,6) and (2,3,6,7).
        // Three bands give 3 * 18 = 54 indices.
        for(int I = 0; I != 3; I++)
        {
            newTriangles[currentTriangle++] = I * 4;
            newTriangles[currentTriangle++] = 5 + I * 4;
            newTriangles[currentTriangle++] = 1 + I * 4;
            newTriangles[currentTriangle++] = I * 4;
            newTriangles[currentTriangle++] = 4 + I * 4;
            newTriangles[currentTriangle++] = 5 + I * 4;
            newTriangles[currentTriangle++] = 1 + I * 4;
            newTriangles[currentTriangle++] = 6 + I * 4;
            newTriangles[currentTriangle++] = 2 + I * 4;
            newTriangles[currentTriangle++] = 1 + I * 4;
            newTriangles[currentTriangle++] = 5 + I * 4;
            newTriangles[currentTriangle++] = 6 + I * 4;
            newTriangles[currentTriangle++] = 2 + I * 4;
            newTriangles[currentTriangle++] = 7 + I * 4;
            newTriangles[currentTriangle++] = 3 + I * 4;
            newTriangles[currentTriangle++] = 2 + I * 4;
            newTriangles[currentTriangle++] = 6 + I * 4;
            newTriangles[currentTriangle++] = 7 + I * 4;
        }

        // Create a new Mesh and populate with the data
        if (mesh != null)
        {
            // Destroy is not allowed in edit mode, so DestroyImmediate is used there. The old mesh
            // is released so repeated builds don't pile up meshes.
            if(Application.isPlaying)
                Destroy(mesh);
            else
                DestroyImmediate(mesh);
            mesh = null;
        }
        mesh = new Mesh();
        // Vertices are assigned before the UVs and triangles, because the mesh checks UV length
        // and triangle indices against the vertex count.
        mesh.vertices = newVertices;
        mesh.normals = newNormals;

        UpdateSize();
        UpdateUVs();

        mesh.subMeshCount = 1; // Simple Case: 1 Material
        mesh.SetTriangles(newTriangles, 0);

        // Colory, aby bylo ³adnie
        Color[] arrColors = new Color[mesh.vertexCount];
        for (int I = 0; I < mesh.vertexCount; I++)
            arrColors[I] = Color.white;
        mesh.colors = arrColors;

        // A mesh has to know how far it is from another mesh to determine
        // if rendering should take place - this data stored in the bounds
        // and we call RecalculateBounds to set it up
        mesh.RecalculateBounds();

        // Set the mesh in the filter
        m_COMeshFilter.mesh = mesh;
    }

    // - - - - - - -
    public virtual void UpdateUVs()
    {       
        // Update UVs
        float fBaseUV = 1.0f - _UvStart.y;
        newUVs[0] = new Vector2(_UvStart.x, fBaseUV);
        newUVs[1] = new Vector2(_UvStart.x + _BorderSizeUV.x, fBaseUV);
        newUVs[2] = new Vector2(_UvStart.x + _UvSize.x - _BorderSizeUV.x, fBaseUV);
        newUVs[3] = new Vector2(_UvStart.x + _UvSize.x, fBaseUV);

        fBaseUV = 1.0f - _UvStart.y - _BorderSizeUV.y;
        newUVs[4] = new Vector2(_UvStart.x, fBaseUV);
        newUVs[5] = new Vector2(_UvStart.x + _BorderSizeUV.x, fBaseUV);
        newUVs[6] = new Vector2(_UvStart.x + _UvSize.x - _BorderSizeUV.x, fBaseUV);
        newUVs[7] = new Vector2(_UvStart.x + _UvSize.x, fBaseUV);

        fBaseUV = 1.0f - _UvStart.y - _UvSize.y + _BorderSizeUV.y;
        newUVs[8] = new Vector2(_UvStart.x, fBaseUV);
        newUVs[9] = new Vector2(_UvStart.x + _BorderSizeUV.x, fBaseUV);
        newUVs[10] = new Vector2(_UvStart.x + _UvSize.x - _BorderSizeUV.x, fBaseUV);
        newUVs[11] = new Vector2(_UvStart.x + _UvSize.x, fBaseUV);

        fBaseUV = 1.0f - _UvStart.y - _UvSize.y;
        newUVs[12] = new Vector2(_UvStart.x, fBaseUV);
        newUVs[13] = new Vector2(_UvStart.x + _BorderSizeUV.x, fBaseUV);
        newUVs[14] = new Vector2(_UvStart.x + _UvSize.x - _BorderSizeUV.x, fBaseUV);
        newUVs[15] = new Vector2(_UvStart.x + _UvSize.x, fBaseUV);

        // Update Mesh UVs
        mesh.uv = newUVs;
    }

    // - - - - - - -
    public virtual void UpdateSize()
    {
        // Top vertices
        float fBaseYConst = 0;
        // Corner cells keep _BorderSize, and only the middle row and column stretch with Wymiary.
        // Each axis of Wymiary must be at least twice the border, or the inner rows or columns
        // cross over.
        newVertices[0] = new Vector3(0, fBaseYConst, 0);
        newVertices[1] = new Vector3(_BorderSize.x, fBaseYConst, 0);
        newVertices[2] = new Vector3(Wymiary.x - _BorderSize.x, fBaseYConst, 0);
        newVertices[3] = new Vector3(Wymiary.x, fBaseYConst, 0);

        // Middle-top vertices
        fBaseYConst = _BorderSize.y;
        newVertices[4] = new Vector3(0, fBaseYConst, 0);
        newVertices[5] = new Vector3(_BorderSize.x, fBaseYConst, 0);
        newVertices[6] = new Vector3(Wymiary.x - _BorderSize.x, fBaseYConst, 0);
        newVertices[7] = new Vector3(Wymiary.x, fBaseYConst, 0);

        // Middle-bottom vertices
        fBaseYConst = Wymiary.y - _BorderSize.y;
        newVertices[8] = new Vector3(0, fBaseYConst, 0);
        newVertices[9] = new Vector3(_BorderSize.x, fBaseYConst, 0);
        newVertices[10] = new Vector3(Wymiary.x - _BorderSize.x, fBaseYConst, 0);
        newVertices[11] = new Vector3(Wymiary.x, fBaseYConst, 0);

        // Bottom vertices
        fBaseYConst = Wymiary.y;
        newVertices[12] = new Vector3(0, fBaseYConst, 0);
        newVertices[13] = new Vector3(_BorderSize.x, fBaseYConst, 0);
        newVertices[14] = new Vector3(Wymiary.x - _BorderSize.x, fBaseYConst, 0);
        newVertices[15] = new Vector3(Wymiary.x, fBaseYConst, 0);

        // With LewyGorny, vertex 0 sits at Pozycja. The other anchors shift the whole grid. For
        // example, Wymiary (200,50) with Center subtracts (100,25).
        Vector2 vOffset = Pozycja;
        switch(Zaczepienie)
        {
            case eZaczepienie.PrawyGorny: vOffset.x -= Wymiary.x; break;
            case eZaczepienie.LewyDolny: vOffset.y -= Wymiary.y; break;
            case eZaczepienie.PrawyDolny: vOffset.x -= Wymiary.x; vOffset.y -= Wymiary.y; break;
            case eZaczepienie.Center: vOffset.x -= Wymiary.x / 2.0f;
                                      vOffset.y -= Wymiary.y / 2.0f; break;
        }

        // Przesuwamy
        for (int I = 0; I != 16; I++)
        {
            newVertices[I].x += vOffset.x;
            newVertices[I].y += vOffset.y;
        }
        // Update Mesh Verticies
        mesh.vertices = newVertices;
    }

    void OnDrawGizmos()
    {
    }
}
