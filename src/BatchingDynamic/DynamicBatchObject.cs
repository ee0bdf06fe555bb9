/*
 * Turns every registered node into one flat quad and merges them all into a single mesh on this
 * object's MeshFilter, rebuilt each LateUpdate. Nodes join and leave through AddNode and
 * RemoveNode, and each node's Transform matrix places its quad. The quad's y is fixed to the
 * node's world height, so every quad lies in a horizontal plane. The index array is rebuilt only
 * when the node count changes. The vertex and UV arrays only grow, so they can be reused from
 * frame to frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (MeshFilter), typeof (MeshRenderer))]
public class DynamicBatchObject : MonoBehaviour
{
    // private
    private int[] m_Triangles;
    private Vector4[] m_Vertices;
    private Vector2[] m_UV;        
    
    public GameObject _GameObject;
    public Material _Material;

    // private
    private MeshFilter m_MeshFilter;
    private Mesh m_Mesh;
    private List<DynamicBatchNode> m_BatchNodes = new List<DynamicBatchNode>();

    // precreated objects
    private Vector3[] vertices;
    private Vector2[] uv;
    private int[] triangles;

    /// <summary>
    /// Sets up the shared mesh and the default corner and UV data; Awake must run it before
    /// LateUpdate uses m_Mesh. The corners and UVs both follow the order A, B, C, D used when the
    /// quads are built.
    /// </summary>
    private void Init()
    {
        m_MeshFilter = gameObject.GetComponent<MeshFilter>();
        m_Mesh = new Mesh();

        m_Vertices = new Vector4[4];
        m_UV = new Vector2[4];

        var size = 0.5f; // 1 / 2
        m_Vertices[0] = new Vector4(-size, -size, 0.0f, 1.0f);
        m_Vertices[1] = new Vector4(-size, size, 0.0f, 1.0f);
        m_Vertices[2] = new Vector4(size, size, 0.0f, 1.0f);
        m_Vertices[3] = new Vector4(size, -size, 0.0f, 1.0f);

        m_UV[0] = new Vector2(0.0f, 0.0f);
        m_UV[1] = new Vector2(0.0f, 1.0f);
        m_UV[2] = new Vector2(1.0f, 1.0f);
        m_UV[3] = new Vector2(1.0f, 0.0f);
    }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Maps a local x/y point to world x/z with the matrix's rotation and translation columns, and
    /// sets y to the translation's y instead of transforming it.
    /// </summary>
    private Vector3 TransformVertex(Matrix4x4 matrix, Vector3 vPoint)
    {
        Vector3 res;
        res.x = vPoint.x * matrix.m00 + vPoint.y * matrix.m01 + matrix.m03;
        res.y = matrix.m13; // FORCE COPLANARY
        res.z = vPoint.x * matrix.m20 + vPoint.y * matrix.m21 + matrix.m23;
        return res;
    }

    void TransformVertex(ref Matrix4x4 matrix, Vector3 vPoint, ref Vector3 vOut)
    {
        vOut.x = vPoint.x * matrix.m00 + vPoint.y * matrix.m01 + matrix.m03;
        vOut.y = matrix.m13;
        vOut.z = vPoint.x * matrix.m20 + vPoint.y * matrix.m21 + matrix.m23;
    }

    /// <summary>
    /// Corner order is A (-,-), B (-,+), C (+,+), D (+,-) in local x/y, matching m_UV and the two
    /// triangles A-B-C and A-C-D.
    /// </summary>
    private void LateUpdate()
    {
        var start = Time.realtimeSinceStartup;
        var nodesCount = m_BatchNodes.Count;
        var triangleCount = nodesCount*6;
        var vertexCount = nodesCount*4;
        var index = 0;

        // prepare cached values
        var size = 0.5f; // 1 / 2
        Vector3 A = new Vector3(-size, -size, 0.0f);
        Vector3 B = new Vector3(-size, size, 0.0f);
        Vector3 C = new Vector3(size, size, 0.0f);
        Vector3 D = new Vector3(size, -size, 0.0f);
        Vector3 R = new Vector3(size, size, 0.0f);

        // create triangles
        if ((triangles == null) || (triangles.Length != triangleCount))
        {
            // Clears the mesh before the index count changes, so the old triangles never point
            // past the new vertex data.
            m_Mesh.Clear(true);

            triangles = new int[triangleCount];
            var vxStart = 0;
            for (var i = 0; i < nodesCount; ++i)
            {
                // Quad i uses vertices 4i to 4i+3; for example, node 1 gives the indices 4,5,6 and
                // 4,6,7.
                triangles[index++] = vxStart;
                triangles[index++] = vxStart + 1;
                triangles[index++] = vxStart + 2;

                triangles[index++] = vxStart;
                triangles[index++] = vxStart + 2;
                triangles[index++] = vxStart + 3;

                vxStart += 4;
            }
        }

        // allocate new vertex array if needed

        if ((vertices == null) || (vertices.Length < vertexCount))
        {
            vertices = new Vector3[vertexCount];
        }

        if ((uv == null) || (uv.Length < vertexCount))
        {
            uv = new Vector2[vertexCount];
        }

        // Zeroes the corners so they can be filled field by field; R keeps the half-size 0.5 used
        // to scale the matrix terms.
        var tmp = Vector3.zero;

        D = tmp;
        C = tmp;
        B = tmp;
        A = tmp;
        // prepare transformationvalues

        int vid = 0;
        for (var i = 0; i < nodesCount; ++i)
        {
            DynamicBatchNode node = m_BatchNodes[i];
            if (node != null)
            {
                Matrix4x4 matrix = node.CoTransform.localToWorldMatrix;
                float tmp0_30 = matrix.m03;
                float tmp13 = matrix.m13;
                float tmp23 = matrix.m23;
                // These are the rotation terms scaled by the half-size, shared by all four
                // corners. Corner C, for example, gets x = 0.5*m00 + 0.5*m01 + m03.
                float tmp01 = R.x*matrix.m00;
                float tmp20 = R.x*matrix.m20;
                float tmp0_10 = R.y*matrix.m01;
                float tmp21 = R.y*matrix.m21;

                A.x = -tmp01 - tmp0_10 + tmp0_30;
                A.z = -tmp20 - tmp21 + tmp23;
                B.x = -tmp01 + tmp0_10 + tmp0_30;
                B.z = -tmp20 + tmp21 + tmp23;
                C.x = tmp01 + tmp0_10 + tmp0_30;
                C.z = tmp20 + tmp21 + tmp23;
                D.x = tmp01 - tmp0_10 + tmp0_30;
                D.z = tmp20 - tmp21 + tmp23;
                // The corners take the node's world y, which forces the quad to be coplanar and
                // horizontal.
                A.y = tmp13;
                B.y = tmp13;
                C.y = tmp13;
                D.y = tmp13;

                // Animated nodes supply their own four UVs, in the same corner order; all other
                // nodes share the full 0..1 square.
                var nodeUV = node.IsAnimated ? node.UV : m_UV;

                vertices[vid] = A;
                uv[vid++] = nodeUV[0];
                vertices[vid] = B;
                uv[vid++] = nodeUV[1];
                vertices[vid] = C;
                uv[vid++] = nodeUV[2];
                vertices[vid] = D;
                uv[vid++] = nodeUV[3];
            }
        }

        // The mesh is updated only while at least one node exists. When the count drops to zero,
        // the clear above has already emptied it.
        if (triangleCount > 0)
        {
            m_Mesh.vertices = vertices;
            m_Mesh.uv = uv;
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateBounds();
            // Passing false keeps the mesh readable on the CPU, so the next frame can write to it
            // again.
            m_Mesh.UploadMeshData(false);
        }

        m_MeshFilter.mesh = m_Mesh;
    }

    public void AddNode(DynamicBatchNode node)
    {
        // No duplicate check is made, so a node added twice is drawn as two quads. Remove takes
        // out only the first match.
        m_BatchNodes.Add(node);
    }

    public void RemoveNode(DynamicBatchNode node)
    {
        m_BatchNodes.Remove(node);
    }
}
