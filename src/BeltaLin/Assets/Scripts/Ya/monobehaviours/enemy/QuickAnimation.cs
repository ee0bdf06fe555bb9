using UnityEngine;

// A quick scale animation of its transform, played each time the component is enabled
// (e.g. bones scaled down when the raptors leave), after which it turns itself off.
public class QuickAnimation : MonoBehaviour
{
	public AnimationCurve _ScaleCurve = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 0.0f);
	public float _Duration = 0.5f;

	private Transform m_CoTransform;
	private Vector3 m_vInitialScale;
	private float m_fTimer;

	private void Awake()
	{
		m_CoTransform = transform;
		m_vInitialScale = m_CoTransform.localScale;
	}

	private void OnEnable()
	{
		m_fTimer = 0.0f;
	}

	private void Update()
	{
		m_fTimer += Time.deltaTime;
		float t = (_Duration > 0.0f) ? Mathf.Clamp01(m_fTimer / _Duration) : 1.0f;
		m_CoTransform.localScale = m_vInitialScale * _ScaleCurve.Evaluate(t);
		if (t >= 1.0f)
		{
			enabled = false;
		}
	}
}
