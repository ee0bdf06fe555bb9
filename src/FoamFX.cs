/*
 * UpdateGeometry builds a strip mesh along a Trajektoria through _CtrlPoints, writing into the
 * MeshFilter's shared mesh or a new one. 100 samples along the path form row 0, and four more rows
 * step sideways by _Size/5 each, fading in alpha. UVs come from world x and z times _TextureScale,
 * and uv2 holds the sideways vector.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoamFX : MonoBehaviour {



	// Use this for initialization
	void Start () {
	
	}


    void UpdateGeometry()
    {
        m_MF = GetComponent<MeshFilter>();
        if (m_MF.sharedMesh == null)
        {
            m_Mesh = new Mesh();
            m_MF.sharedMesh = m_Mesh;
        }
        else
        {
            m_Mesh = m_MF.sharedMesh;
        }


        int Slices = 100;
        int Rows = 5;
        
        Vector3[] verts = new Vector3[Slices * Rows];
        Vector3[] norms = new Vector3[Slices * Rows];
        Vector2[] uvs = new Vector2[Slices * Rows];
        Vector2[] uv2 = new Vector2[Slices * Rows];
        Color[] colors = new Color[Slices * Rows];
        List<int> tris = new List<int>();

        Trajektoria traj = new Trajektoria(new List<Vector3>(_CtrlPoints));

        float TotalMoveTime = 1f;

        for (int i = 0; i != Slices;i++)
        {
            // Samples run from 0 to 1 inclusive, i/99.
            float iTime = (float)i / (float)(Slices-1);
            verts[i] = traj.GetPosition(iTime);
            colors[i] = new Color(1,1,1,TotalMoveTime);
        }

        for (int i = 0; i != Slices; i++)
        {
            int refer = i + 1;
            // The last slice has no next sample, so it uses the previous one and flips the sign to
            // keep the same direction.
            float sign = 1f;
            if (refer >= Slices)
            {
                refer = i - 1;
                sign = -1;
            }

            Vector3 delta = (verts[i] - verts[refer]).normalized * sign;
           
            // Crossing with up gives a horizontal perpendicular of length _Size / Rows.
            Vector3 pcp = Vector3.Cross(delta, Vector3.up) * (_Size / Rows);

            for (int r = 0; r != Rows-1; r++)
            {
                verts[i + Slices * (r + 1)] = verts[i] + pcp * (r+1);
                // Row r+1 gets alpha sqrt(1 - (r+2)/5): rows 1 to 4 get about 0.77, 0.63, 0.45 and
                // 0. Row 0 keeps alpha 1.
                float Time = Mathf.InverseLerp(0f, Rows, r + 2);
                colors[i + Slices * (r + 1)] = new Color(1, 1, 1, Mathf.Pow(1f - Time, 0.5f));
            }

            for (int r = 0; r != Rows; r++)
            {
                uv2[i + Slices * r] = new Vector2(pcp.x, pcp.z);
            }

        }

        for (int i = 0; i != verts.Length; i++)
        {
            uvs[i] = new Vector2(verts[i].x * _TextureScale, verts[i].z * _TextureScale);
        }


        // Two triangles per pair of neighbouring slices join row 0 to row 1.
        for (int i = 0; i != Slices-1; i++)
        {
            tris.Add(i);
            tris.Add(i + 1);
            tris.Add(i + Slices);

            tris.Add(i + 1);
            tris.Add(i + Slices + 1);
            tris.Add(i + Slices);
        }

        int num = tris.Count;

        // The base triangles are copied and shifted by i*Slices for i = 1..3, covering rows 1-2,
        // 2-3 and 3-4.
        for(int i = 1; i != Rows-1; i++)
        {
            for(int j = 0; j != num; j++)
            {
                tris.Add(tris[j] + i * Slices);
   
            }
        }




        m_Mesh.vertices = verts;
        m_Mesh.uv = uvs;
        m_Mesh.uv2 = uv2;
        m_Mesh.triangles = tris.ToArray();
        m_Mesh.colors = colors;
        m_Mesh.normals = norms;
        

        m_Mesh.RecalculateBounds();

    }


    MeshFilter m_MF;
    Mesh m_Mesh;

    public Vector3[] _CtrlPoints;

    public float _Size = 1;

    public float _TextureScale = 1;
}
