using UnityEngine;

// A ring that fills with progress: the ring texture of its renderer's material is slid along U,
// so that the given part (0..1) of the ring shows, as the other progress rings of the game do.
public class ProgressRing : MonoBehaviour
{
	private Renderer m_CoRenderer;

	public void SetProgress(float fProgress)
	{
		if (m_CoRenderer == null)
		{
			m_CoRenderer = GetComponent<Renderer>();
		}

		if (m_CoRenderer != null)
		{
			m_CoRenderer.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + Mathf.Clamp01(fProgress), 0.0f));
		}
	}
}
