/*
 * Scrolls a material's texture offset sideways in unscaled time, so it keeps moving while the game
 * is paused. On reaching ±1.5 the offset jumps back to ±0.5 and holds for _WaitLoop seconds. Each
 * enable starts the coroutine again.
 */
using UnityEngine;
using System.Collections;


public class ProgressBarGradientShifter : MonoBehaviour {

	public float _Speed = 0.1F;
	public float _WaitLoop = 0.4F;

	public Renderer _Renderer;

	private Material m_COMaterial;
	private Vector2 m_vOffeset;
	// Use this for initialization
	void Awake() {
		m_COMaterial = _Renderer.material;
		m_vOffeset = m_COMaterial.mainTextureOffset;
	}

	void OnEnable() {
		StartCoroutine(UpdateOffset());
	}

	System.Collections.IEnumerator UpdateOffset() {
		while (true) {
			m_vOffeset.x += _Speed * Time.unscaledDeltaTime;
			if (m_vOffeset.x >= 1.5f || m_vOffeset.x <= -1.5f) {
				m_vOffeset.x = Mathf.Sign(m_vOffeset.x) * 0.5f;
				m_COMaterial.mainTextureOffset = m_vOffeset;
				yield return new WaitForSeconds(_WaitLoop);
			} else {
				m_COMaterial.mainTextureOffset = m_vOffeset;
				yield return null;
			}
		}
	}
}
