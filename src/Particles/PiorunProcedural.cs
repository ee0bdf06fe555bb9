using UnityEngine;

// A procedural lightning bolt (piorun): its line renderer zig-zags from this object to the Target.
// The zig-zag is drawn anew every _Interval seconds; in between the ends follow this object and the target.
[RequireComponent(typeof(LineRenderer))]
public class PiorunProcedural : MonoBehaviour
{
	public int _NumPoints = 12;
	public float _Amplitude = 0.3f;
	public float _Interval = 0.05f;

	private LineRenderer m_CoLine;
	private Transform m_CoTransform;
	private Transform m_Target;
	private float[] m_tOffsets;
	private float m_fTimer;

	public Transform Target
	{
		set
		{
			m_Target = value;
			m_fTimer = 0.0f;
		}
	}

	private void Awake()
	{
		m_CoTransform = transform;
		m_CoLine = GetComponent<LineRenderer>();
		m_tOffsets = new float[Mathf.Max(_NumPoints, 2)];
		m_CoLine.positionCount = m_tOffsets.Length;
	}

	private void Update()
	{
		if (m_Target == null)
		{
			m_CoLine.enabled = false;
			return;
		}
		m_CoLine.enabled = true;

		m_fTimer -= Time.deltaTime;
		if (m_fTimer <= 0.0f)
		{
			m_fTimer = _Interval;
			// new zig-zag: random side offsets, none at the ends
			for (int i = 0; i < m_tOffsets.Length; i++)
			{
				float t = (float)i / (m_tOffsets.Length - 1);
				m_tOffsets[i] = Random.Range(-_Amplitude, _Amplitude) * Mathf.Sin(t * Mathf.PI);
			}
		}

		Vector3 vStart = m_CoTransform.position;
		Vector3 vEnd = m_Target.position;
		Vector3 vSide = Vector3.Cross(vEnd - vStart, Vector3.up).normalized;
		for (int i = 0; i < m_tOffsets.Length; i++)
		{
			float t = (float)i / (m_tOffsets.Length - 1);
			m_CoLine.SetPosition(i, Vector3.Lerp(vStart, vEnd, t) + vSide * m_tOffsets[i]);
		}
	}
}
