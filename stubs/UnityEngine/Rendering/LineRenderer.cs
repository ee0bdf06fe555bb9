// Stand-in for UnityEngine.LineRenderer (Unity's engine can't be had here): the line's points kept as state, nothing
// is drawn.
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_vPositions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

		public int positionCount
		{
			get { return m_vPositions.Length; }
			set
			{
				Vector3[] positions = new Vector3[Mathf.Max(value, 0)];
				System.Array.Copy(m_vPositions, positions, Mathf.Min(positions.Length, m_vPositions.Length));
				m_vPositions = positions;
			}
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		// An index outside the line is ignored.
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < m_vPositions.Length)
			{
				m_vPositions[index] = position;
			}
		}
	}
}
