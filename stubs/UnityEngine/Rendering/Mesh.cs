// Stand-in for UnityEngine.Mesh (Unity's engine can't be had here): the vertex data kept on the CPU, nothing is
// uploaded. The getters return copies as Unity's do; RecalculateBounds and RecalculateNormals compute for real.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vVertices = new Vector3[0];
		Vector3[] m_vNormals = new Vector3[0];
		Vector2[] m_vUV = new Vector2[0];
		Vector2[] m_vUV2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[][] m_SubMeshes = { new int[0] };
		Bounds m_Bounds;

		// The mesh filter that made this copy by reading its mesh; any other filter copies it again.
		internal Object m_Owner;

		public Mesh()
		{
		}

		internal override Object CloneObject()
		{
			Mesh copy = (Mesh)base.CloneObject();
			copy.m_SubMeshes = (int[][])m_SubMeshes.Clone();
			copy.m_Owner = null;
			return copy;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vVertices.Clone(); }
			set { m_vVertices = Copy(value); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_vNormals.Clone(); }
			set { m_vNormals = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_vUV.Clone(); }
			set { m_vUV = Copy(value); }
		}

		public Vector2[] uv2
		{
			get { return (Vector2[])m_vUV2.Clone(); }
			set { m_vUV2 = Copy(value); }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = Copy(value); }
		}

		static T[] Copy<T>(T[] array)
		{
			return array != null ? (T[])array.Clone() : new T[0];
		}

		public Rendering.IndexFormat indexFormat { get; set; }

		public int vertexCount
		{
			get { return m_vVertices.Length; }
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Length; }
			set
			{
				int[][] subMeshes = new int[Mathf.Max(value, 0)][];
				for (int i = 0; i < subMeshes.Length; i++)
				{
					subMeshes[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
				}
				m_SubMeshes = subMeshes;
			}
		}

		// All sub-meshes' triangles together; setting them makes one sub-mesh and recalculates the bounds, as Unity does.
		public int[] triangles
		{
			get
			{
				List<int> list = new List<int>();
				foreach (int[] sub in m_SubMeshes)
				{
					list.AddRange(sub);
				}
				return list.ToArray();
			}
			// Indices are not checked against the vertices here; Unity logs an error for an index
			// past the last vertex.
			set
			{
				m_SubMeshes = new[] { Copy(value) };
				RecalculateBounds();
			}
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Length)
			{
				Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
				return;
			}
			int[][] subMeshes = (int[][])m_SubMeshes.Clone();
			subMeshes[submesh] = Copy(triangles);
			m_SubMeshes = subMeshes;
			RecalculateBounds();
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Length)
			{
				Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
				return new int[0];
			}
			return (int[])m_SubMeshes[submesh].Clone();
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		public void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// keepVertexLayout is ignored here; in Unity, true keeps the vertex attribute layout for
		/// the next data.
		/// </summary>
		public void Clear(bool keepVertexLayout)
		{
			m_vVertices = new Vector3[0];
			m_vNormals = new Vector3[0];
			m_vUV = new Vector2[0];
			m_vUV2 = new Vector2[0];
			m_Colors = new Color[0];
			m_SubMeshes = new[] { new int[0] };
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_vVertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_vVertices[0], Vector3.zero);
			for (int i = 1; i < m_vVertices.Length; i++)
			{
				b.Encapsulate(m_vVertices[i]);
			}
			m_Bounds = b;
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] normals = new Vector3[m_vVertices.Length];
			foreach (int[] sub in m_SubMeshes)
			{
				for (int i = 0; i + 2 < sub.Length; i += 3)
				{
					int a = sub[i];
					int b = sub[i + 1];
					int c = sub[i + 2];
					if (a < 0 || b < 0 || c < 0 || a >= normals.Length || b >= normals.Length || c >= normals.Length)
					{
						continue;
					}
					Vector3 n = Vector3.Cross(m_vVertices[b] - m_vVertices[a], m_vVertices[c] - m_vVertices[a]);
					normals[a] += n;
					normals[b] += n;
					normals[c] += n;
				}
			}
			for (int i = 0; i < normals.Length; i++)
			{
				normals[i] = normals[i].normalized;
			}
			m_vNormals = normals;
		}

		/// <summary>
		/// Does nothing here, so the data stays readable; in Unity, passing true frees the CPU
		/// copy, and later reads of vertices or triangles give errors.
		/// </summary>
		public void UploadMeshData(bool markNoLongerReadable)
		{
		}
	}
}
