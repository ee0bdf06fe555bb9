// Stand-in for UnityEngine.MeshFilter (Unity's engine can't be had here): holds the mesh. Reading mesh gives this
// filter's own copy of the shared mesh (made once, or a new empty mesh when there is none), as in Unity.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh m_SharedMesh;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; }
		}

		public Mesh mesh
		{
			get
			{
				if (m_SharedMesh == null)
				{
					m_SharedMesh = new Mesh();
					m_SharedMesh.m_Owner = this;
				}
				else if (!ReferenceEquals(m_SharedMesh.m_Owner, this))
				{
					Mesh copy = (Mesh)m_SharedMesh.CloneObject();
					copy.name = m_SharedMesh.name + " Instance";
					copy.m_Owner = this;
					m_SharedMesh = copy;
				}
				return m_SharedMesh;
			}
			set { m_SharedMesh = value; }
		}
	}
}
