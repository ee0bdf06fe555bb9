using System.Collections.Generic;
using UnityEngine;

// A rounded non-uniform spline (RNS) through the child transforms of its object, in their order: Hermite segments
// whose tangents are smoothed from the neighbouring nodes. Built in local space the first time it is used, so the
// path moves with its object; positions are asked for by the relative distance along it (0 start, 1 end).
public class ZALNORIA_RNS : MonoBehaviour
{
	private static readonly Matrix4x4 m_mHermite = HermiteMatrix();

	private ZALNORIA_RNSData[] m_Nodes;
	private float m_fLength;
	private Transform m_CoTransform;

	// Length of the path (in the object's local units).
	public float Length
	{
		get
		{
			Build();
			return m_fLength;
		}
	}

	// World position at the relative distance fRelative (clamped to 0..1) along the path.
	public Vector3 GetPosition(float fRelative)
	{
		Build();
		if (m_Nodes.Length == 0)
		{
			return m_CoTransform.position;
		}
		if (m_Nodes.Length == 1 || fRelative <= 0.0f)
		{
			return m_CoTransform.TransformPoint(m_Nodes[0].position);
		}
		if (fRelative >= 1.0f)
		{
			return m_CoTransform.TransformPoint(m_Nodes[m_Nodes.Length - 1].position);
		}

		float fWanted = fRelative * m_fLength;
		int nSegment = 0;
		while (nSegment < m_Nodes.Length - 2 && fWanted > m_Nodes[nSegment].distance)
		{
			fWanted -= m_Nodes[nSegment].distance;
			nSegment++;
		}

		float t = Mathf.Clamp01(fWanted / m_Nodes[nSegment].distance);
		Vector4 vT = new Vector4(t * t * t, t * t, t, 1.0f);
		Vector4 vPos = m_Nodes[nSegment].matrix * vT;
		return m_CoTransform.TransformPoint(new Vector3(vPos.x, vPos.y, vPos.z));
	}

	private void Build()
	{
		if (m_Nodes != null)
		{
			return;
		}
		m_CoTransform = transform;

		// nodes: the children, leaving out one that sits on the previous
		List<ZALNORIA_RNSData> nodes = new List<ZALNORIA_RNSData>();
		for (int i = 0; i < m_CoTransform.childCount; i++)
		{
			Vector3 vPos = m_CoTransform.GetChild(i).localPosition;
			if (nodes.Count > 0 && (vPos - nodes[nodes.Count - 1].position).sqrMagnitude < 0.000001f)
			{
				continue;
			}
			ZALNORIA_RNSData node = new ZALNORIA_RNSData();
			node.position = vPos;
			nodes.Add(node);
		}
		m_Nodes = nodes.ToArray();
		m_fLength = 0.0f;
		if (m_Nodes.Length < 2)
		{
			return;
		}

		// segment lengths
		for (int i = 0; i < m_Nodes.Length - 1; i++)
		{
			m_Nodes[i].distance = (m_Nodes[i + 1].position - m_Nodes[i].position).magnitude;
			m_fLength += m_Nodes[i].distance;
		}

		// tangents: inner nodes halve the angle to their neighbours, the ends follow from them
		for (int i = 1; i < m_Nodes.Length - 1; i++)
		{
			Vector3 a = (m_Nodes[i + 1].position - m_Nodes[i].position).normalized;
			Vector3 b = (m_Nodes[i - 1].position - m_Nodes[i].position).normalized;
			m_Nodes[i].velocity = (a - b).normalized;
		}
		m_Nodes[0].velocity = StartVelocity(0);
		m_Nodes[m_Nodes.Length - 1].velocity = EndVelocity(m_Nodes.Length - 1);

		for (int i = 0; i < 5; i++)
		{
			Smooth();
		}

		// Hermite coefficients of each segment, one row per axis
		for (int i = 0; i < m_Nodes.Length - 1; i++)
		{
			Vector3 p0 = m_Nodes[i].position;
			Vector3 p1 = m_Nodes[i + 1].position;
			Vector3 m0 = m_Nodes[i].velocity * m_Nodes[i].distance;
			Vector3 m1 = m_Nodes[i + 1].velocity * m_Nodes[i].distance;

			Matrix4x4 points = new Matrix4x4();
			points.SetColumn(0, new Vector4(p0.x, p1.x, m0.x, m1.x));
			points.SetColumn(1, new Vector4(p0.y, p1.y, m0.y, m1.y));
			points.SetColumn(2, new Vector4(p0.z, p1.z, m0.z, m1.z));

			m_Nodes[i].matrix = (m_mHermite * points).transpose;
		}
	}

	private void Smooth()
	{
		Vector3 vLast = StartVelocity(0);
		for (int i = 1; i < m_Nodes.Length - 1; i++)
		{
			Vector3 vNew = EndVelocity(i) * m_Nodes[i].distance + StartVelocity(i) * m_Nodes[i - 1].distance;
			vNew /= m_Nodes[i - 1].distance + m_Nodes[i].distance;
			m_Nodes[i - 1].velocity = vLast;
			vLast = vNew;
		}
		m_Nodes[m_Nodes.Length - 1].velocity = EndVelocity(m_Nodes.Length - 1);
		m_Nodes[m_Nodes.Length - 2].velocity = vLast;
	}

	private Vector3 StartVelocity(int i)
	{
		Vector3 v = 3.0f * (m_Nodes[i + 1].position - m_Nodes[i].position) / m_Nodes[i].distance;
		return (v - m_Nodes[i + 1].velocity) * 0.5f;
	}

	private Vector3 EndVelocity(int i)
	{
		Vector3 v = 3.0f * (m_Nodes[i].position - m_Nodes[i - 1].position) / m_Nodes[i - 1].distance;
		return (v - m_Nodes[i - 1].velocity) * 0.5f;
	}

	private static Matrix4x4 HermiteMatrix()
	{
		Matrix4x4 m = new Matrix4x4();
		m.SetRow(0, new Vector4(2.0f, -2.0f, 1.0f, 1.0f));
		m.SetRow(1, new Vector4(-3.0f, 3.0f, -2.0f, -1.0f));
		m.SetRow(2, new Vector4(0.0f, 0.0f, 1.0f, 0.0f));
		m.SetRow(3, new Vector4(1.0f, 0.0f, 0.0f, 0.0f));
		return m;
	}
}
