using UnityEngine;

/// <summary>
/// Prosty graficzny element GUI, skala jest sta³a, nie wp³ywa na to zmiana szerokoœci ekranu.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Scripts/GUI/BorderedGUI")]
public class BorderedGUIStart : BorderedGUI
{
    // - - - - - -
    /// <summary>
    /// The border size.
    /// </summary>
    public float _CenterWidth; // Œrodek obiektu 2 x wiêkszy ni¿ wynika z wymiarów
    public float _CenterWidth2;
    public float _CenterWidthUV;  // Szerokoœc UV œrodka obiektu
    // - - - - - - -

    // - - - - - - -
    public override void Build()
    {
        // We define 24 vertices
        newVertices = new Vector3[24];

        // We need to also create normals otherwise the lighting wouldn't work
        newNormals = new Vector3[24];

        // We leave the second parameter empty because we'll create the UV Map 
        // based on the area of the plane that are supposed to be visible.
        newUVs = new Vector2[24];

        // The triangles array defines how Unity can make proper faces out of the vertices
        // We can define triangles by thinking of creating 2 trinangles - 3 points each - to
        // create a square filled face.
        newTriangles = new[] {
                        0, 1, 2, 2, 1, 3,
			            2, 3, 4, 4, 3, 5, 
			            4, 5, 6, 6, 5, 7,
                        6, 7, 8, 8, 7, 9,
                        8, 9, 10, 10, 9, 11,
                        10, 11, 12, 12, 11, 13,
                        12, 13, 14, 14, 13, 15,
                        14, 15, 16, 16, 15, 17,
                        16, 17, 18, 18, 17, 19,
                        18, 19, 20, 20, 19, 21,
                        20, 21, 22, 22, 21, 23
                    };

        // Create a new Mesh and populate with the data
        if (mesh != null)
        {
            Destroy(mesh);
            mesh = null;
        }
        mesh = new Mesh();
        // Vertices are set before the UVs and triangles so their lengths and indices match the
        // vertex count.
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
    public override void UpdateUVs()
    {
        // Update UVs
        newUVs[0] = new Vector2(0, 1);
        newUVs[1] = new Vector2(0, 0);
        newUVs[2] = new Vector2(_BorderSizeUV.x, 1);
        newUVs[3] = new Vector2(_BorderSizeUV.x, 0);

        newUVs[4] = new Vector2(_BorderSizeUV.x, 1);
        newUVs[5] = new Vector2(_BorderSizeUV.x, 0);

        newUVs[6] = newUVs[8] = new Vector2(0.25f, 1);
        newUVs[7] = newUVs[9] = new Vector2(0.25f, 0);

        newUVs[10] = new Vector2(0.375f, 1);
        newUVs[11] = new Vector2(0.375f, 0);

        newUVs[12] = new Vector2(0.625f, 1);
        newUVs[13] = new Vector2(0.625f, 0);

        newUVs[16] = newUVs[14] = new Vector2(0.75f, 1);
        newUVs[17] = newUVs[15] = new Vector2(0.75f, 0);

        newUVs[18] = new Vector2(1- _BorderSizeUV.x, 1);
        newUVs[19] = new Vector2(1 - _BorderSizeUV.x, 0);

        newUVs[20] = new Vector2(1 - _BorderSizeUV.x, 1);
        newUVs[21] = new Vector2(1 - _BorderSizeUV.x, 0);

        newUVs[22] = new Vector2(1, 1);
        newUVs[23] = new Vector2(1, 0);
               
        // Update Mesh UVs
        mesh.uv = newUVs;
    }

    // - - - - - - -
    public override void UpdateSize()
    {
        // Top vertices
        float fBaseYConst = Wymiary.y / 2;
        float fBaseXConst = Wymiary.x / 2;
        float fCenter = _CenterWidth / 2;       // Œrodek ekranu
        float fCenter2 = _CenterWidth2 / 2;       // Œrodek ekranu
        float fCenterOuterBorder = fCenter - fBaseYConst / 2; // Grubsza czêœc œrodkowa ekranu, wygl¹da to tak: { < | _ | > }
        float fCenterOuterBorder2 = fCenter2 - fBaseYConst / 2; // Grubsza czêœc œrodkowa ekranu, wygl¹da to tak: { < | _ | > }
        
        // The x values must not decrease from vertex 0 to vertex 22, or quads fold over. This
        // needs _CenterWidth2 - Wymiary.y/2 >= _CenterWidth, and Wymiary.x/2 - _BorderSize.x >=
        // _CenterWidth2/2.
        newVertices[0] = new Vector3(-fBaseXConst, fBaseYConst);
        newVertices[1] = new Vector3(-fBaseXConst, -fBaseYConst);

        newVertices[2] = new Vector3(-fBaseXConst + _BorderSize.x, fBaseYConst);
        newVertices[3] = new Vector3(-fBaseXConst + _BorderSize.x, -fBaseYConst);
        
        newVertices[4] = new Vector3(-fCenter2, fBaseYConst);
        newVertices[5] = new Vector3(-fCenter2, -fBaseYConst);

        newVertices[6] = new Vector3(-fCenterOuterBorder2, fBaseYConst);    // Grubszy pasek z lewej <|_]
        newVertices[7] = new Vector3(-fCenterOuterBorder2, -fBaseYConst);

        newVertices[8] = new Vector3(-fCenter, fBaseYConst);
        newVertices[9] = new Vector3(-fCenter, -fBaseYConst);

        newVertices[10] = new Vector3(-fCenterOuterBorder, fBaseYConst);    // Grubszy pasek z lewej <]
        newVertices[11] = new Vector3(-fCenterOuterBorder, -fBaseYConst);
                
        newVertices[12] = new Vector3(fCenterOuterBorder, fBaseYConst);    // Grubszy pasek z prawej [>
        newVertices[13] = new Vector3(fCenterOuterBorder, -fBaseYConst);

        newVertices[14] = new Vector3(fCenter, fBaseYConst);
        newVertices[15] = new Vector3(fCenter, -fBaseYConst);

        newVertices[16] = new Vector3(fCenterOuterBorder2, fBaseYConst);    // Grubszy pasek z prawej
        newVertices[17] = new Vector3(fCenterOuterBorder2, -fBaseYConst);

        newVertices[18] = new Vector3(fCenter2, fBaseYConst);
        newVertices[19] = new Vector3(fCenter2, -fBaseYConst);

        newVertices[20] = new Vector3(fBaseXConst - _BorderSize.x, fBaseYConst);
        newVertices[21] = new Vector3(fBaseXConst - _BorderSize.x, -fBaseYConst);

        newVertices[22] = new Vector3(fBaseXConst, fBaseYConst);
        newVertices[23] = new Vector3(fBaseXConst, -fBaseYConst);
        
        // Update Mesh Verticies
        mesh.vertices = newVertices;
    }
    
    // - - - - - - -
    [ContextMenu("Rebuild")]
    public void Rebuild()
    {
        Build();
    }
}
