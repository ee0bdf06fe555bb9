// Not a Unity class: the meshes behind GameObject.CreatePrimitive (Unity's built-in meshes can't be had here). A quad
// and a plane are Unity's sizes; the sphere, capsule and cylinder are boxes of their size. No collider is added here.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Primitives
	{
		internal static GameObject Create(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = BuildMesh(type);
			Material material = new Material();
			material.name = "Default-Material";
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			return go;
		}

		static Mesh BuildMesh(PrimitiveType type)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> triangles = new List<int>();
			if (type == PrimitiveType.Quad)
			{
				AddFace(Vector3.back, Vector3.right, new Vector3(1f, 1f, 0f), vertices, normals, uvs, triangles);
			}
			else if (type == PrimitiveType.Plane)
			{
				AddFace(Vector3.up, Vector3.right, new Vector3(10f, 0f, 10f), vertices, normals, uvs, triangles);
			}
			else
			{
				Vector3 size = type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(1f, 2f, 1f) : Vector3.one;
				Vector3[] faces = { Vector3.back, Vector3.forward, Vector3.left, Vector3.right, Vector3.down, Vector3.up };
				foreach (Vector3 normal in faces)
				{
					AddFace(normal, normal.x != 0f ? Vector3.forward : Vector3.right, size, vertices, normals, uvs, triangles);
				}
			}
			Mesh mesh = new Mesh();
			mesh.name = type.ToString();
			mesh.vertices = vertices.ToArray();
			mesh.normals = normals.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles.ToArray();
			return mesh;
		}

		// A square facing along normal, on the side of the box of the given size; its triangles wind clockwise seen
		// from the front, as Unity's do (vertex order as Unity's quad: lower left, lower right, upper left, upper right).
		static void AddFace(Vector3 normal, Vector3 u, Vector3 size, List<Vector3> vertices, List<Vector3> normals, List<Vector2> uvs, List<int> triangles)
		{
			Vector3 v = Vector3.Cross(u, normal);
			int nFirst = vertices.Count;
			for (int i = 0; i < 4; i++)
			{
				float fU = (i & 1) != 0 ? 0.5f : -0.5f;
				float fV = (i & 2) != 0 ? 0.5f : -0.5f;
				vertices.Add(Vector3.Scale(normal * 0.5f + u * fU + v * fV, size));
				normals.Add(normal);
				uvs.Add(new Vector2(fU + 0.5f, fV + 0.5f));
			}
			triangles.AddRange(new[] { nFirst, nFirst + 3, nFirst + 1, nFirst + 3, nFirst, nFirst + 2 });
		}
	}
}
