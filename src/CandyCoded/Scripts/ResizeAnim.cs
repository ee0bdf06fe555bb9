/*
 * Animates local scale from a minimum to a maximum along a curve over a set time, then disables
 * itself; Play restarts from the minimum end.
 */
using UnityEngine;

public class ResizeAnim : MonoBehaviour
{
	public Vector3 _MinSize;
	public Vector3 _MaxSize;

	public AnimationCurve _ResizeAnimation;
	public float _AnimationTime;
	public bool _PlayOnAwake = true;

	bool m_bPlay = false;
	float m_fTimer = 0f;

	void Awake()
	{
		UpdateSize();

		if (_PlayOnAwake)
			Play();
	}

	void Update()
	{
		if (m_bPlay)
		{
			m_fTimer += Time.deltaTime;
			UpdateSize();
			if (m_fTimer >= _AnimationTime)
			{
				m_bPlay = false;
				enabled = false;
			}
		}
	}

	void UpdateSize()
	{
		float time = _ResizeAnimation.Evaluate(Mathf.Clamp01(m_fTimer / _AnimationTime));
		// A curve value of 0.5 with min (1,1,1) and max (3,3,3) gives (2,2,2); curve values
		// outside 0..1 go beyond that range.
		Vector3 diff = (_MaxSize - _MinSize) * time;
		transform.localScale = _MinSize + diff;
	}

	public void Play()
	{
		enabled = true;
		m_bPlay = true;
		m_fTimer = 0f;
		UpdateSize();
	}

	public void Reset()
	{
		enabled = false;
		m_bPlay = false;
		m_fTimer = 0f;
		UpdateSize();
	}
}
