/*
 * Fades a set of mesh renderers and text meshes in and out through a four-state machine that
 * Update drives. Setting Visible starts a fade, Update moves m_fTimer with unscaled time, and
 * SetBlend turns the normalized time into an alpha through _Animation. ColorData caches each
 * target's starting color, specular color and glossiness, caps the alpha at MaxAlpha, and writes
 * the result back to the materials or the text color. SetVisible and FastForward skip the timed
 * fade, and the SetMaxAlpha and SetColor overloads address one cached target.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogFadeInOutModel : DialogInOut
{
	/// <summary>
	/// The component starts in ACTIVE_GLOW, which means fully shown.
	/// </summary>
	protected enum EState
	{
		HIDE_GLOW = 0,
		FADE_IN_GLOW = 1,
		ACTIVE_GLOW = 2,
		FADE_OUT_GLOW = 3
	}

	public float _FadeInOutTime = 0.5f;

	public AnimationCurve _Animation;

	public Renderer[] _Renderers;

	public TextMesh[] _TextRenderers;

	public string _ColorID = "_Color";

	/// <summary>
	/// Seconds into the fade, from 0 (hidden) to _FadeInOutTime (shown). Fade-out counts it down,
	/// so a reversed fade resumes from the current level.
	/// </summary>
	private float m_fTimer;

	protected EState m_eState = EState.ACTIVE_GLOW;

	/// <summary>
	/// Renderers come first and text meshes follow, each in their array order; SetMaxAlpha(int)
	/// indexes this layout.
	/// </summary>
	private ColorData[] m_vColorData;

	protected float m_fActiveTimer;

	public override bool Visible
	{
		get
		{
			// Fading in, fading out and active all count as visible, but only while the GameObject
			// itself is active.
			return m_eState != 0 && base.gameObject.activeSelf;
		}
		set
		{
			// Showing during a fade-out keeps m_fTimer: with the timer at 0.2 of a 0.5 s fade, the
			// fade-in takes 0.3 s.
			if (value)
			{
				m_fActiveTimer = 0f;
				if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
				{
					m_eState = EState.FADE_IN_GLOW;
				}
			}
			else if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
			{
				m_eState = EState.FADE_OUT_GLOW;
			}
		}
	}

	public override bool IsActive
	{
		get
		{
			return m_eState == EState.ACTIVE_GLOW;
		}
	}

	public float CurrentTime
	{
		get
		{
			return m_fTimer / _FadeInOutTime;
		}
	}

	public float Alpha
	{
		get
		{
			return _Animation.Evaluate(CurrentTime);
		}
	}

	protected override void Awake()
	{
		m_vColorData = new ColorData[_Renderers.Length + _TextRenderers.Length];
		for (int i = 0; i < _Renderers.Length; i++)
		{
			m_vColorData[i] = new ColorData(_Renderers[i], _ColorID);
		}
		for (int j = 0; j < _TextRenderers.Length; j++)
		{
			m_vColorData[_Renderers.Length + j] = new ColorData(_TextRenderers[j]);
		}
		// Start fully shown, to match the ACTIVE_GLOW default.
		m_fTimer = _FadeInOutTime;
		// Called after the color cache exists, because an ON_AWAKE hide calls SetVisible(false),
		// which walks m_vColorData.
		base.Awake();
	}

	private void Update()
	{
		switch (m_eState)
		{
		case EState.FADE_IN_GLOW:
			UpdateFadeInGlow();
			break;
		case EState.FADE_OUT_GLOW:
			UpdateFadeOutGlow();
			break;
		case EState.ACTIVE_GLOW:
			UpdateActive();
			break;
		}
	}

	private void UpdateFadeOutGlow()
	{
		// Unscaled time lets the fade run while Time.timeScale is 0.
		m_fTimer -= Time.unscaledDeltaTime;
		if (m_fTimer > 0f)
		{
			SetBlend(m_fTimer / _FadeInOutTime);
			return;
		}
		// Clamp, snap to hidden, then fire _EvEndHiding once as the state leaves FADE_OUT_GLOW.
		m_fTimer = 0f;
		SetBlend(0f);
		m_eState = EState.HIDE_GLOW;
		if (_EvEndHiding != null)
		{
			_EvEndHiding();
		}
	}

	private void UpdateFadeInGlow()
	{
		m_fTimer += Time.unscaledDeltaTime;
		if (m_fTimer < _FadeInOutTime)
		{
			SetBlend(m_fTimer / _FadeInOutTime);
			return;
		}
		m_fTimer = _FadeInOutTime;
		SetBlend(1f);
		m_eState = EState.ACTIVE_GLOW;
		m_fActiveTimer = 0f;
		if (_EvEndShowing != null)
		{
			_EvEndShowing();
		}
	}

	protected virtual void UpdateActive()
	{
	}

	private void SetBlend(float fBlend)
	{
		// fBlend is normalized time, the curve gives the alpha, and ColorData.Alpha caps it at
		// MaxAlpha. With a linear curve, 0.25 s into a 0.5 s fade gives 0.5, or 0.3 if MaxAlpha is
		// 0.3.
		float num = _Animation.Evaluate(fBlend);
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			m_vColorData[i].Alpha = num;
			// Only the alpha of the passed color matters; ColorData rebuilds the visible color
			// from its cached base.
			m_vColorData[i].SetColor(_ColorID, m_vColorData[i].Color);
		}
	}

	/// <summary>
	/// Jumps straight to the end state with no fade and without firing _EvEndShowing or
	/// _EvEndHiding.
	/// </summary>
	public override void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			SetBlend(_Animation.Evaluate(1f));
			m_eState = EState.ACTIVE_GLOW;
			m_fTimer = _FadeInOutTime;
		}
		else
		{
			SetBlend(0f);
			m_eState = EState.HIDE_GLOW;
			m_fTimer = 0f;
		}
	}

	public override void ResetComponent()
	{
		SetVisible(false);
	}

	/// <summary>
	/// Only the first entry whose renderer matches changes; with no match, nothing happens.
	/// </summary>
	public void SetMaxAlpha(Renderer coRenderer, float fMaxAlpha)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].CORenderer == coRenderer)
			{
				m_vColorData[i].MaxAlpha = fMaxAlpha;
				break;
			}
		}
	}

	public void SetMaxAlpha(int nIndex, float fMaxAlpha)
	{
		if (nIndex < m_vColorData.Length)
		{
			m_vColorData[nIndex].MaxAlpha = fMaxAlpha;
		}
	}

	public void SetMaxAlpha(TextMesh coTextMesh, float fMaxAlpha)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].COTextMesh == coTextMesh)
			{
				m_vColorData[i].MaxAlpha = fMaxAlpha;
				break;
			}
		}
	}

	/// <summary>
	/// For renderers, only vColor.a is used, capped at MaxAlpha, as the fade factor on the cached
	/// base color.
	/// </summary>
	public void SetColor(Renderer coRenderer, Color vColor)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].CORenderer == coRenderer)
			{
				m_vColorData[i].SetColor(_ColorID, vColor);
				break;
			}
		}
	}

	public void SetColor(Renderer coRenderer, Color vColor, float fMaxAlpha)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].CORenderer == coRenderer)
			{
				m_vColorData[i].MaxAlpha = fMaxAlpha;
				m_vColorData[i].SetColor(_ColorID, vColor);
				break;
			}
		}
	}

	public void SetColor(TextMesh coTextMesh, Color vColor)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].COTextMesh == coTextMesh)
			{
				m_vColorData[i].SetColor(_ColorID, vColor);
				break;
			}
		}
	}

	public void SetColor(TextMesh coTextMesh, Color vColor, float fMaxAlpha)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].COTextMesh == coTextMesh)
			{
				m_vColorData[i].MaxAlpha = fMaxAlpha;
				m_vColorData[i].SetColor(_ColorID, vColor);
				break;
			}
		}
	}

	/// <summary>
	/// Snaps a running fade to its end and completes it within this call, which fires the matching
	/// end event. Other states are left as they are.
	/// </summary>
	public override void FastForward()
	{
		switch (m_eState)
		{
		case EState.FADE_IN_GLOW:
			m_fTimer = _FadeInOutTime;
			UpdateFadeInGlow();
			break;
		case EState.FADE_OUT_GLOW:
			m_fTimer = 0f;
			UpdateFadeOutGlow();
			break;
		}
	}

	public override float FadeTime
	{
		get
		{
			return _FadeInOutTime;
		}
		set
		{
			// Keeps the fraction of progress: 0.25 s into a 0.5 s fade becomes 0.5 s when the time
			// is set to 1 s.
			m_fTimer = m_fTimer / _FadeInOutTime * value;
			_FadeInOutTime = value;
		}
	}

	public void PrintRendererData(Renderer coRenderer)
	{
		for (int i = 0; i < m_vColorData.Length; i++)
		{
			if (m_vColorData[i].CORenderer == coRenderer)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Editor menu helper that fills _TextRenderers and _Renderers from this object's children,
	/// including inactive ones.
	/// </summary>
	[ContextMenu("Find Renderers")]
	public void FindRenderers()
	{
		List<Renderer> list = new List<Renderer>();
		list.AddRange(base.gameObject.GetComponentsInChildren<MeshRenderer>(true));
		_TextRenderers = base.gameObject.GetComponentsInChildren<TextMesh>(true);
		for (int i = 0; i < _TextRenderers.Length; i++)
		{
			list.Remove(_TextRenderers[i].GetComponent<Renderer>());
		}
		for (int num = list.Count - 1; num >= 0; num--)
		{
			// Drops renderers with no shared material, and those whose material lacks _ColorID yet
			// has both _Color and _TintColor.
			if (!list[num].sharedMaterial || (!list[num].sharedMaterial.HasProperty(_ColorID) && list[num].sharedMaterial.HasProperty("_Color") && list[num].sharedMaterial.HasProperty("_TintColor")))
			{
				list.RemoveAt(num);
			}
		}
		_Renderers = list.ToArray();
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	protected static void Log(string strLog)
	{
		Debug.Log(strLog);
	}

	/// <summary>
	/// Cached state for one renderer or one text mesh: its starting color, specular color,
	/// glossiness and alpha cap.
	/// </summary>
	private class ColorData
	{
		private Color m_vColor;

		private Color m_vSpecColor;

		private float m_fGlossiness;

		private Renderer m_CORenderer;

		private TextMesh m_COTextMesh;

		private float m_fMaxAlpha = 1f;

		public Color Color
		{
			get
			{
				return m_vColor;
			}
		}

		public float MaxAlpha
		{
			get
			{
				return m_fMaxAlpha;
			}
			set
			{
				m_fMaxAlpha = value;
				if (m_vColor.a > m_fMaxAlpha)
				{
					m_vColor.a = m_fMaxAlpha;
				}
			}
		}

		public float Alpha
		{
			set
			{
				if (value <= m_fMaxAlpha)
				{
					m_vColor.a = value;
				}
				else
				{
					m_vColor.a = m_fMaxAlpha;
				}
			}
		}

		public TextMesh COTextMesh
		{
			get
			{
				return m_COTextMesh;
			}
		}

		public Renderer CORenderer
		{
			get
			{
				return m_CORenderer;
			}
		}

		public ColorData(Renderer coRenderer, string strColorID)
		{
			m_CORenderer = coRenderer;
			m_vColor = GetMaterialColor(m_CORenderer, strColorID);
			// The cap starts at the material's own alpha, so a fade never goes above the authored
			// opacity.
			MaxAlpha = m_vColor.a;
			if (m_CORenderer.material.HasProperty("_SpecColor"))
			{
				m_vSpecColor = m_CORenderer.material.GetColor("_SpecColor");
			}
			if (m_CORenderer.material.HasProperty("_Glossiness"))
			{
				m_fGlossiness = m_CORenderer.material.GetFloat("_Glossiness");
			}
		}

		public ColorData(TextMesh coText)
		{
			m_COTextMesh = coText;
			m_vColor = m_COTextMesh.color;
		}

		public void SetColor(string strColorID, Color vColor)
		{
			if (vColor.a > m_fMaxAlpha)
			{
				vColor.a = m_fMaxAlpha;
			}
			if ((bool)m_CORenderer)
			{
				SetMaterialColor(m_CORenderer, m_vColor, m_vSpecColor, m_fGlossiness, strColorID, vColor.a);
			}
			else if ((bool)m_COTextMesh)
			{
				m_vColor = m_COTextMesh.color;
				m_vColor.a = vColor.a;
				m_COTextMesh.color = m_vColor;
			}
		}

		public void SetMaterialColor(Renderer coRenderer, Color coColor, Color coSpecColor, float fGlossiness, string strColorID, float fFadeVal)
		{
			Material[] vMaterials = coRenderer.materials;
			// The fade darkens instead of making things transparent. Every channel, including the
			// cached alpha, is scaled by fFadeVal, and alpha is then forced to 1. Base (1, 0.5,
			// 0.5, 1) at 0.5 becomes (0.5, 0.25, 0.25, 1).
			Color vFadedColor = coColor * fFadeVal;
			vFadedColor.a = 1f;
			Color vFadedSpecColor = coSpecColor * fFadeVal;
			vFadedSpecColor.a = 1f;
			for (int i = 0; i < vMaterials.Length; i++)
			{
				Material coMaterial = vMaterials[i];
				if (coMaterial == null)
				{
					continue;
				}
				// Property fallback order is strColorID, then _Color, then _TintColor, the same
				// order as GetMaterialColor.
				if (coMaterial.HasProperty(strColorID))
				{
					coMaterial.SetColor(strColorID, vFadedColor);
				}
				else if (strColorID != "_Color" && coMaterial.HasProperty("_Color"))
				{
					coMaterial.color = vFadedColor;
				}
				else if (strColorID != "_TintColor" && coMaterial.HasProperty("_TintColor"))
				{
					coMaterial.SetColor("_TintColor", vFadedColor);
				}
				if (coMaterial.HasProperty("_SpecColor"))
				{
					coMaterial.SetColor("_SpecColor", vFadedSpecColor);
				}
				if (coMaterial.HasProperty("_Glossiness"))
				{
					coMaterial.SetFloat("_Glossiness", fGlossiness * fFadeVal);
				}
			}
		}

		public Color GetMaterialColor(Renderer coRenderer, string strColorID)
		{
			Material coMaterial = coRenderer.material;
			if (coMaterial.HasProperty(strColorID))
			{
				return coMaterial.GetColor(strColorID);
			}
			if (strColorID != "_Color" && coMaterial.HasProperty("_Color"))
			{
				return coMaterial.color;
			}
			if (strColorID != "_TintColor" && coMaterial.HasProperty("_TintColor"))
			{
				return coMaterial.GetColor("_TintColor");
			}
			return Color.white;
		}
	}
}
